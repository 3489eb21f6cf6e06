/*
 * Emits JavaScript for ST functions and maps standard-function names onto helpers on the
 * StandartFunctions object. DeclareFunction writes the function header from the parameters,
 * declares the locals and the result variable, and translates the body. If the body does not
 * already end with a return, it appends one. While a function is being written, CurrentFunction
 * points to it and variable visibility is set to Function. Both are reset at the end, so only one
 * function can be in progress at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StatementTranslator = STtoJS.StatementTranslators.AssigmentTranslator;
using TranslatorST;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;
using TranslatorST.Statement;
using TranslatorST.Auxiliary;
using AlvaVio.Library.LanguageService;

namespace STtoJS.FunctionBlocks
{
    public class FunctionPrinter : IStaticFunctionPrinter
    {
        public const string StandartFunctionsStr = "StandartFunctions.";

        /// <summary>
        /// Maps type-specific ST function names to one shared helper name each. Every
        /// TIME-to-number or TIME-to-bit conversion uses TIME_TO_REAL, and every conversion back
        /// uses REAL_TO_TIME. Names not listed here pass through unchanged.
        /// </summary>
        private static readonly Dictionary<string, string> StandardFunctions = new Dictionary<string, string> {
            {"TIME_TO_REAL"   , "TIME_TO_REAL"},
            {"TIME_TO_LREAL"  , "TIME_TO_REAL"},
            {"TIME_TO_SINT"   , "TIME_TO_REAL"},
            {"TIME_TO_USINT"  , "TIME_TO_REAL"},
            {"TIME_TO_INT"    , "TIME_TO_REAL"},
            {"TIME_TO_UINT"   , "TIME_TO_REAL"},
            {"TIME_TO_DINT"   , "TIME_TO_REAL"},
            {"TIME_TO_UDINT"  , "TIME_TO_REAL"},
            {"TIME_TO_LINT"   , "TIME_TO_REAL"},
            {"TIME_TO_ULINT"  , "TIME_TO_REAL"},
            {"TIME_TO_BYTE"   , "TIME_TO_REAL"},
            {"TIME_TO_WORD"   , "TIME_TO_REAL"},
            {"TIME_TO_DWORD"  , "TIME_TO_REAL"},
            {"TIME_TO_LWORD"  , "TIME_TO_REAL"},
            {"REAL_TO_TIME"   , "REAL_TO_TIME"},
            {"LREAL_TO_TIME"  , "REAL_TO_TIME"},
            {"SINT_TO_TIME"   , "REAL_TO_TIME"},
            {"USINT_TO_TIME"  , "REAL_TO_TIME"},
            {"INT_TO_TIME"    , "REAL_TO_TIME"},
            {"UINT_TO_TIME"   , "REAL_TO_TIME"},
            {"DINT_TO_TIME"   , "REAL_TO_TIME"},
            {"UDINT_TO_TIME"  , "REAL_TO_TIME"},
            {"LINT_TO_TIME"   , "REAL_TO_TIME"},
            {"ULINT_TO_TIME"  , "REAL_TO_TIME"},
            {"BYTE_TO_TIME"   , "REAL_TO_TIME"},
            {"WORD_TO_TIME"   , "REAL_TO_TIME"},
            {"DWORD_TO_TIME"  , "REAL_TO_TIME"},
            {"LWORD_TO_TIME"  , "REAL_TO_TIME"},
            {"ABS_ANY_REAL"   , "ABS"},
            {"ABS_ANY_INT"    , "ABS"},
            {"ADD_PARAMS_ANY_INT", "ADD"},
            {"ADD_PARAMS_ANY_REAL", "ADD"},
            {"ADD_PARAMS_TIME", "ADD"},
            {"MUL_PARAMS_ANY_INT", "MUL"},
            {"MUL_PARAMS_ANY_REAL", "MUL"},
            {"SUB_ANY_INT_ANY_INT", "SUB"},
            {"SUB_ANY_REAL_ANY_REAL", "SUB"},
            {"MAX_PARAMS_ANY_STRING", "MAX"},
            {"MAX_PARAMS_ANY_INT", "MAX"},
            {"MAX_PARAMS_ANY_REAL", "MAX"},
            {"MAX_PARAMS_ANY_BIT", "MAX"},
            {"MAX_PARAMS_ANY_DATE", "MAX"},
            {"MAX_PARAMS_TIME", "MAX"},
            {"MIN_PARAMS_ANY_STRING", "MIN"},
            {"MIN_PARAMS_ANY_INT", "MIN"},
            {"MIN_PARAMS_ANY_REAL", "MIN"},
            {"MIN_PARAMS_ANY_BIT", "MIN"},
            {"MIN_PARAMS_ANY_DATE", "MIN"},
            {"MIN_PARAMS_TIME", "MIN"},
            {"LIMIT_ANY_STRING", "LIMIT" },
            {"LIMIT_ANY_INT", "LIMIT" },
            {"LIMIT_ANY_REAL", "LIMIT" },
            {"LIMIT_ANY_BIT", "LIMIT" },
            {"LIMIT_ANY_DATE", "LIMIT" },
            {"LIMIT_TIME", "LIMIT" },
            {"GT_ANY_STRING", "GT" },
            {"GT_ANY_INT", "GT" },
            {"GT_ANY_REAL", "GT" },
            {"GT_ANY_BIT", "GT" },
            {"GT_ANY_DATE", "GT" },
            {"GT_TIME", "GT" },
            {"GE_ANY_STRING", "GE" },
            {"GE_ANY_INT", "GE" },
            {"GE_ANY_REAL", "GE" },
            {"GE_ANY_BIT", "GE" },
            {"GE_ANY_DATE", "GE" },
            {"GE_TIME", "GE" },
            {"EQ_ANY_STRING", "EQ" },
            {"EQ_ANY_INT", "EQ" },
            {"EQ_ANY_REAL", "EQ" },
            {"EQ_ANY_BIT", "EQ" },
            {"EQ_BOOL", "EQ" },
            {"EQ_ANY_DATE", "EQ" },
            {"EQ_TIME", "EQ" },
            {"LE_ANY_STRING", "LE" },
            {"LE_ANY_INT", "LE" },
            {"LE_ANY_REAL", "LE" },
            {"LE_ANY_BIT", "LE" },
            {"LE_ANY_DATE", "LE" },
            {"LE_TIME", "LE" },
            {"LT_ANY_STRING", "LT" },
            {"LT_ANY_INT", "LT" },
            {"LT_ANY_REAL", "LT" },
            {"LT_ANY_BIT", "LT" },
            {"LT_ANY_DATE", "LT" },
            {"LT_TIME", "LT" },
            {"NE_ANY_STRING", "NE" },
            {"NE_ANY_INT", "NE" },
            {"NE_ANY_REAL", "NE" },
            {"NE_ANY_BIT", "NE" },
            {"NE_BOOL", "NE" },
            {"NE_ANY_DATE", "NE" },
            {"NE_TIME", "NE" },
            {"ADD_TIME", "ADD" },
            {"MUL_TIME_ANY_NUM", "MUL" },
            {"DIV_TIME_ANY_NUM", "DIV" },
            {"MUX_ANY_INT", "MUX" },
            {"MUX_ANY_REAL", "MUX" },
            {"MUX_ANY_STRING", "MUX" },
            {"MUX_ANY_BIT", "MUX" },
            {"MUX_ANY_DATE", "MUX" },
            {"MUX_TIME", "MUX" },
            {"MUX_ANY", "MUX" }
        };

        /// <summary>
        /// The private constructor and static initialiser keep GetFunctionPrinter as the only
        /// instance.
        /// </summary>
        private FunctionPrinter() { }

        public static FunctionPrinter GetFunctionPrinter { get; private set; }

        /// <summary>
        /// Non-null only while DeclareFunction is running. Other code can use it to tell which
        /// function's body is being translated.
        /// </summary>
        public static Function CurrentFunction { get; private set; }

        static FunctionPrinter()
        {
            GetFunctionPrinter = new FunctionPrinter();
        }

        public void DeclareFunction(Function function, int startLine, int endLine)
        {
            // Saver state from the previous function is cleared before this one is written.
            VarTranslators.VarTranslators.GetVarTranslators.ResetSavers();
            CurrentFunction = function;
            FileStructure.Append("function " + function.TranslatedName + " (");
            VarTranslators.VarTranslators.VarTranslatorWrapper.SetVisibility(VarTranslators.VarTranslators.VarTranslatorWrapper.VisibilityEnum.Function);
            // Parameters are joined with ", " and no separator follows the last one. With no
            // parameters the header is "name (".
            for (int i = 0; i < function.Params.Count; i++)
            {
                IVar var = function.Params[i];
                
                FileStructure.Append(var.VarTranslator.AsFuncParam());
                if (i != function.Params.Count - 1)
                {
                    FileStructure.Append(", ");
                }
            }

            FileStructure.Append(") { \r\n");
            FileStructure.Append(" \r\n");

            // Local variables are declared first so the body can use them.
            foreach (var localVar in function.Local)
            {
                localVar.VarTranslator.DeclareField();
            }

            // The text returned for the function's result variable is appended directly.
            FileStructure.Append(function.FunctionVar.VarTranslator.DeclareField());

            function.FunctionBody.StatementTranslator.Translate();
            // Looks at the last statement of a list, or at the body itself if it is a single
            // statement. Both are expected to be StatementDecorator instances, and an empty list
            // would make Last throw. If that statement is not a return, a generated return is
            // appended so the function still yields its result.
            if (!(((StatementDecorator)(function.FunctionBody is StatementList ? ((StatementList) function.FunctionBody).Statements.Last() : function.FunctionBody)).Statement is TranslatorST.Statement.ReturnStatement))
            {
                FileStructure.Append(StatementTranslators.ReturnStatementTranslator.GetReturnStatementTranslator.Translate());
            }
            FileStructure.Append("}");
            // Clearing visibility and CurrentFunction marks the function as finished for later
            // translation.
            VarTranslators.VarTranslators.VarTranslatorWrapper.SetVisibility(VarTranslators.VarTranslators.VarTranslatorWrapper.VisibilityEnum.None);
            CurrentFunction = null;
        }

        protected FileStructure FileStructure { get { return Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure; } }

        /// <summary>
        /// The string-returning form is not supported. Output is written into FileStructure by the
        /// overload above.
        /// </summary>
        public string DeclareFunction(Function function)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// For example, "TIME_TO_INT" becomes "StandartFunctions.TIME_TO_REAL", and a name missing
        /// from the table, such as "FOO", becomes "StandartFunctions.FOO".
        /// </summary>
        public string TranslateStandartFunction(string name)
        {
            string funcName = name;
            if (StandardFunctions.ContainsKey(name))
            {
                funcName = StandardFunctions[name];
            }
            return StandartFunctionsStr + funcName;
        }

        public string TranslateFunctionName(string name)
        {
            return Transliter.Translite(name);
        }
    }
}
