/*
 * Writes a user function out as Lua and maps standard function names to their Lua helpers.
 * DeclareFunction streams into the current code generator's FileStructure in a fixed order: the
 * header with its parameters, the locals, the function's own result variable, the temp-structure
 * init, the translated body, a return added when the body does not end with one, and then "end;".
 * During that time CurrentFunction and Function visibility are set for other translators, and both
 * are reset at the end. The string-returning DeclareFunction overload always throws.
 */
using System.Collections.Generic;
using System.Linq;
using TranslatorST.Auxiliary;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;
using TranslatorST;
using static TranslatorST.Settings;
using TranslatorST.Statement;
using TranslatorST.Var;
using STtoLua.StatementTranslators;
using static STtoLua.VarTranslators.VarTranslators;

namespace STtoLua.FunctionBlocks
{
  public class FunctionPrinter : IStaticFunctionPrinter
  {
    #region [.singelton.]

    public static FunctionPrinter GetFunctionPrinter { get; } = new FunctionPrinter();
    private FunctionPrinter()
    {
    }

    #endregion [.singelton.]

    #region [.UserFunction.]
    /// <summary>
    /// Non-null only while DeclareFunction is running, because it is cleared after "end;" is
    /// written.
    /// </summary>
    public static Function CurrentFunction { get; private set; }
    public void DeclareFunction(Function function, int startLine, int endLine)
    {
      // Saved var translator state is reset before any output, so state from a previously printed
      // function does not carry into this one.
      STtoLua.VarTranslators.VarTranslators.GetVarTranslators.ResetSavers();
      CurrentFunction = function;
      FileStructure.Append("function " + function.TranslatedName + "(");
      // Function visibility covers the parameters, locals and body, and is set back to None only
      // after "end;".
      VarTranslatorWrapper.SetVisibility(VarTranslatorWrapper.VisibilityEnum.Function);
      for (int i = 0; i < function.Params.Count; i++)
      {
        var param = function.Params[i];
        FileStructure.Append(((IVarPrinter)param.VarTranslator).AsFuncParam());
        if (i != function.Params.Count - 1)
          FileStructure.Append(", ");
      }
      FileStructure.Append(") ");
      // Temporaries are reset before any declaration or body translation requests one for this
      // function.
      StatementManager.CurrentManager.ResetTempVar();
      foreach (var local in function.Local)
        ((IVarPrinter)local.VarTranslator).DeclareField();
      FileStructure.Append(((IVarPrinter)function.FunctionVar.VarTranslator).DeclareField());
      // Emitted ahead of the body, whose expressions, such as standard function calls, write
      // temporary declarations into the same FileStructure.
      FileStructure.Append(StatementManager.GetTempStructureInit());
      function.FunctionBody.StatementTranslator.Translate();
      // For a StatementList the last entry decides, otherwise the body itself, and both are
      // unwrapped from StatementDecorator. An empty StatementList makes Last() throw.
      Statement currentStatement = ((StatementDecorator)(function.FunctionBody is StatementList ? ((StatementList)function.FunctionBody).Statements.Last() : function.FunctionBody)).Statement;
      if (!(currentStatement is ReturnStatement))
      {
        // Added only when the final statement is not already a return, so an explicit RETURN at
        // the end is not doubled.
        FileStructure.Append(ReturnStatementTranslator.GetReturnStatementTranslator.Translate());
      }
      FileStructure.Append("end;");
      VarTranslatorWrapper.SetVisibility(VarTranslatorWrapper.VisibilityEnum.None);
      CurrentFunction = null;
    }

    protected FileStructure FileStructure
    {
      get { return Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure; }
    }
    #endregion [.UserFunction.]
    #region [.IStaticFunctionPrinter.]

    public string DeclareFunction(Function function)
    {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// This prefix is prepended to every translated standard name, and GenerateAdjustmentFunction
    /// strips it again to look names up.
    /// </summary>
    public const string StandardFunctionsStr = "StandardFunctions.";
    /// <summary>
    /// Maps typed ST overload names to a shared Lua helper. For example, every TIME_TO_* maps to
    /// TIME_TO_REAL, and ADD_PARAMS_ANY_INT and ADD_TIME both map to ADD.
    /// </summary>
    private static readonly Dictionary<string, string> StandardFunctions; 
    static FunctionPrinter()
    {
      StandardFunctions = new Dictionary<string, string>()
      {
       { "TIME_TO_REAL", "TIME_TO_REAL" },
       { "TIME_TO_LREAL", "TIME_TO_REAL" },
       { "TIME_TO_SINT", "TIME_TO_REAL" },
       { "TIME_TO_USINT", "TIME_TO_REAL" },
       { "TIME_TO_INT", "TIME_TO_REAL" },
       { "TIME_TO_UINT", "TIME_TO_REAL" },
       { "TIME_TO_DINT", "TIME_TO_REAL" },
       { "TIME_TO_UDINT", "TIME_TO_REAL" },
       { "TIME_TO_LINT", "TIME_TO_REAL" },
       { "TIME_TO_ULINT", "TIME_TO_REAL" },
       { "TIME_TO_BYTE", "TIME_TO_REAL" },
       { "TIME_TO_WORD", "TIME_TO_REAL" },
       { "TIME_TO_DWORD", "TIME_TO_REAL" },
       { "TIME_TO_LWORD", "TIME_TO_REAL" },


       { "REAL_TO_TIME", "REAL_TO_TIME" },
       { "LREAL_TO_TIME", "REAL_TO_TIME" },
       { "SINT_TO_TIME", "REAL_TO_TIME" },
       { "USINT_TO_TIME", "REAL_TO_TIME" },
       { "INT_TO_TIME", "REAL_TO_TIME" },
       { "UINT_TO_TIME", "REAL_TO_TIME" },
       { "DINT_TO_TIME", "REAL_TO_TIME" },
       { "UDINT_TO_TIME", "REAL_TO_TIME" },
       { "LINT_TO_TIME", "REAL_TO_TIME" },
       { "ULINT_TO_TIME", "REAL_TO_TIME" },
       { "BYTE_TO_TIME", "REAL_TO_TIME" },
       { "WORD_TO_TIME", "REAL_TO_TIME" },
       { "DWORD_TO_TIME", "REAL_TO_TIME" },
       { "LWORD_TO_TIME", "REAL_TO_TIME" },

       { "ABS_ANY_REAL", "ABS" },
       { "ABS_ANY_INT", "ABS" },
       { "ADD_PARAMS_ANY_INT", "ADD" },
       { "ADD_PARAMS_ANY_REAL", "ADD" },
       { "ADD_PARAMS_TIME", "ADD" },
       { "MUL_PARAMS_ANY_INT", "MUL" },
       { "MUL_PARAMS_ANY_REAL", "MUL" },
       { "SUB_ANY_INT_ANY_INT", "SUB" },
       { "SUB_ANY_REAL_ANY_REAL", "SUB" },
       { "MAX_PARAMS_ANY_STRING", "MAX" },
       { "MAX_PARAMS_ANY_INT", "MAX" },
       { "MAX_PARAMS_ANY_REAL", "MAX" },
       { "MAX_PARAMS_ANY_BIT", "MAX" },
       { "MAX_PARAMS_ANY_DATE", "MAX" },
       { "MAX_PARAMS_TIME", "MAX" },
       { "MIN_PARAMS_ANY_STRING", "MIN" },
       { "MIN_PARAMS_ANY_INT", "MIN" },
       { "MIN_PARAMS_ANY_REAL", "MIN" },
       { "MIN_PARAMS_ANY_BIT", "MIN" },
       { "MIN_PARAMS_ANY_DATE", "MIN" },
       { "MIN_PARAMS_TIME", "MIN" },
       { "LIMIT_ANY_STRING", "LIMIT" },
       { "LIMIT_ANY_INT", "LIMIT" },
       { "LIMIT_ANY_REAL", "LIMIT" },
       { "LIMIT_ANY_BIT", "LIMIT" },
       { "LIMIT_ANY_DATE", "LIMIT" },
       { "LIMIT_TIME", "LIMIT" },
       { "GT_ANY_STRING", "GT" },
       { "GT_ANY_INT", "GT" },
       { "GT_ANY_REAL", "GT" },
       { "GT_ANY_BIT", "GT" },
       { "GT_ANY_DATE", "GT" },
       { "GT_TIME", "GT" },
       { "GE_ANY_STRING", "GE" },
       { "GE_ANY_INT", "GE" },
       { "GE_ANY_REAL", "GE" },
       { "GE_ANY_BIT", "GE" },
       { "GE_ANY_DATE", "GE" },
       { "GE_TIME", "GE" },
       { "EQ_ANY_STRING", "EQ" },
       { "EQ_ANY_INT", "EQ" },
       { "EQ_ANY_REAL", "EQ" },
       { "EQ_ANY_BIT", "EQ" },
       { "EQ_BOOL", "EQ" },
       { "EQ_ANY_DATE", "EQ" },
       { "EQ_TIME", "EQ" },
       { "LE_ANY_STRING", "LE" },
       { "LE_ANY_INT", "LE" },
       { "LE_ANY_REAL", "LE" },
       { "LE_ANY_BIT", "LE" },
       { "LE_ANY_DATE", "LE" },
       { "LE_TIME", "LE" },
       { "LT_ANY_STRING", "LT" },
       { "LT_ANY_INT", "LT" },
       { "LT_ANY_REAL", "LT" },
       { "LT_ANY_BIT", "LT" },
       { "LT_ANY_DATE", "LT" },
       { "LT_TIME", "LT" },
       { "NE_ANY_STRING", "NE" },
       { "NE_ANY_INT", "NE" },
       { "NE_ANY_REAL", "NE" },
       { "NE_ANY_BIT", "NE" },
       { "NE_BOOL", "NE" },
       { "NE_ANY_DATE", "NE" },
       { "NE_TIME", "NE" },
       { "ADD_TIME", "ADD" },
       { "MUL_TIME_ANY_NUM", "MUL" },
       { "DIV_TIME_ANY_NUM", "DIV" },
       { "MUX_ANY_INT", "MUX" },
       { "MUX_ANY_REAL", "MUX" },
       { "MUX_ANY_STRING", "MUX" },
       { "MUX_ANY_BIT", "MUX" },
       { "MUX_ANY_DATE", "MUX" },
       { "MUX_TIME", "MUX" },
       { "MUX_ANY", "MUX" },
      };
    }

    /// <summary>
    /// Known names are mapped and unknown names pass through: "ABS_ANY_INT" gives
    /// "StandardFunctions.ABS", while a name missing from the table, such as "SEL", gives
    /// "StandardFunctions.SEL".
    /// </summary>
    public string TranslateStandartFunction(string name)
    {
      var functionName = name;
      if (StandardFunctions.ContainsKey(name))
        functionName = StandardFunctions[name];
      return StandardFunctionsStr + functionName;
    }

    public string TranslateFunctionName(string name)
    {
      // User function names are only transliterated and get no StandardFunctions prefix.
      return Transliter.Translite(name);
    }
    #endregion [.IStaticFunctionPrinter.]
  }
}
