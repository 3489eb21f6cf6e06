/*
 * Translates RETURN into a JavaScript return of an array, using one shared instance created
 * through the private constructor.
 */
namespace STtoJS.StatementTranslators
{
    using System;
    using System.Linq;

    using STtoJS.FunctionBlocks;

    using TranslatorST.Auxiliary;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;
    using TranslatorST.Var;

    /// <summary>
    ///     Return Statement translator.
    /// </summary>
    internal class ReturnStatementTranslator : IStatementTranslator
    {
        private ReturnStatementTranslator()
        {
        }

        /// <summary>
        ///     Gets the get return statement translator.
        /// </summary>
        /// <value>The get return statement translator.</value>
        public static ReturnStatementTranslator GetReturnStatementTranslator { get; private set; } =
            new ReturnStatementTranslator();

        /// <summary>
        ///     Translates ReturnStatement object.
        /// </summary>
        public string Translate()
        {
            var fileStructure = GetTranslationSettings.CurrentCodeGenerator.FileStructure;

            // The current function comes from FunctionPrinter's static state; when no function is
            // being printed, an empty array is returned.
            if (FunctionPrinter.CurrentFunction == null)
            {
                fileStructure.Append("return [];");
                return string.Empty;
            }

            // The array starts with the function's result as this.<translated name>, followed by
            // every Output and InputOutput parameter in declaration order. For parameters A Input,
            // B Output and C InputOutput it becomes [this.<name>, B, C].
            fileStructure.Append("return [this." + FunctionPrinter.CurrentFunction.TranslatedName);
            foreach (var param in FunctionPrinter.CurrentFunction.Params)
            {
                switch (param.Access)
                {
                    case AccessEnum.Output:
                    case AccessEnum.InputOutput:
                        fileStructure.Append(", " + param.VarTranslator.Translate());
                        break;

                    case AccessEnum.Global:
                    case AccessEnum.Input:
                    case AccessEnum.ofProgAccess:
                    case AccessEnum.Temp:
                    case AccessEnum.Const:
                        break;

                    // Any access value not listed above throws, so a new access kind needs its own
                    // case here.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            fileStructure.Append("]; \r\n");
            return string.Empty;
        }
    }
}
