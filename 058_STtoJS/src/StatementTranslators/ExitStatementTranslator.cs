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
            // EXIT becomes a break to the label of the innermost enclosing loop, so it leaves the
            // loop even from inside a CASE's switch.
            GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append("break " + StatementManager.CurrentManager.GetLoopVar() + ";");
            return string.Empty;
        }
    }
}
