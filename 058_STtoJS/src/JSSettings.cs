/*
 * Supplies the translation core with the JavaScript translators and printers, and most properties
 * return singletons from the STtoJS namespaces. One instance is built in the static constructor
 * and exposed through GetTranslationSettings, and the protected constructor keeps other code from
 * creating more. CreateCodeGenerator registers that instance as the global
 * Settings.GetTranslationSettings and creates a new JSCodeGenerator, which becomes
 * CurrentCodeGenerator.
 */
using TranslatorST;
using TranslatorST.CodeGenerator;
using TranslatorST.DataTypes.TypePrinters;
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.SFC;
using TranslatorST.Statement;
using TranslatorST.Var;

namespace STtoJS
{
    public class JSSettings : ITranslationSettings
    {
        protected static readonly ITranslationSettings TranslationSettings;
        public ITypePrinters TypePrinters => STtoJS.JSTypePrinters.TypePrinters.GetTypePrinter;
        public ISavers Savers => VarTranslators.VarTranslators.GetVarTranslators;
        public IStaticFunctionBlockPrinter FunctionBlockPrinter => STtoJS.FunctionBlocks.FunctionBlockPrinter.GetFunctionBlockPrinter;
        public IStaticFunctionBlockPrinter AlarmBlockPrinter => STtoJS.FunctionBlocks.AlarmBlockPrinter.GetBlockPrinter;
        public IStaticFunctionBlockPrinter ScaleBlockPrinter => STtoJS.FunctionBlocks.ScaleBlockPrinter.GetBlockPrinter;
        public IStaticFunctionBlockPrinter ClassBlockPrinter => STtoJS.FunctionBlocks.ClassBlockPrinter.GetClassBlockPrinter;
        public IStaticFunctionBlockPrinter StandardFunctionBlockPrinter => STtoJS.FunctionBlocks.StandardFunctionBlockPrinter.GetStandardFunctionBlockPrinter;
        public IStaticFunctionPrinter FunctionPrinter => STtoJS.FunctionBlocks.FunctionPrinter.GetFunctionPrinter;

        public CodeGenerator CreateCodeGenerator()
        {
            // Translators such as AssigmentTranslator read
            // Settings.GetTranslationSettings.CurrentCodeGenerator, so they reach the generator
            // created here.
            Settings.GetTranslationSettings = this;
            CurrentCodeGenerator = new JSCodeGenerator();
            return CurrentCodeGenerator;
        }

        internal JSCodeGenerator CurrentCodeGenerator { get; private set; }

        public IStatementTranslators StatementTranslators => STtoJS.StatementTranslators.StatementTranslators.GetStatementTranslators;
        /// <summary>
        /// Reading this property throws, so no SFC statement translators come from these settings.
        /// </summary>
        public ISFCStatementTranslators SFCStatementTranslators => throw new System.NotFiniteNumberException();
        public IExpressionTranslators ExpressionTranslators => STtoJS.ExpressionTranslators.ExpressionTranslators.GetExpressionTranslators;
        /// <summary>
        /// The explicit interface member returns the internal JSCodeGenerator property under its
        /// base type.
        /// </summary>
        CodeGenerator ITranslationSettings.CurrentCodeGenerator => CurrentCodeGenerator;
        public bool DebugMode { get; set; }

        protected JSSettings()
        {
            DebugMode = false;
        }

        static JSSettings()
        {
            TranslationSettings = new JSSettings();
        }

        public static ITranslationSettings GetTranslationSettings => TranslationSettings;
    
        /// <summary>
        /// DateTime.MinValue comes back unchanged, and any other value is converted with
        /// ToUniversalTime.
        /// </summary>
        public static System.DateTime TranslateDateTime(System.DateTime dateTime)
        {
            if (dateTime == System.DateTime.MinValue)
                return dateTime;

            return dateTime.ToUniversalTime();
        }
    }
}
