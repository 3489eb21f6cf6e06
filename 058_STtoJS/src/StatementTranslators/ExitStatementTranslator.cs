namespace STtoJS.StatementTranslators
{
    using static TranslatorST.Settings;
    using TranslatorST.Statement;

    /// <summary>
    /// Exit statement translator.
    /// </summary>
    internal class ExitStatementTranslator : IStatementTranslator
    {
        /// <summary>
        /// Translates this instance.
        /// </summary>
        public string Translate()
        {
            // EXIT becomes a plain break, which leaves the innermost enclosing JavaScript loop or
            // switch that was generated.
            GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append("break;");
            return string.Empty;
        }
    }
}
