namespace STtoJS.StatementTranslators
{
    using TranslatorST.Auxiliary;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;

    /// <summary>
    ///     While Statement translator.
    /// </summary>
    internal class WhileStatementTranslator : IStatementTranslator
    {
        private readonly WhileStatement WhileStatement;

        /// <summary>
        ///     Initializes a new instance of the <see cref="WhileStatementTranslator" /> class.
        /// </summary>
        /// <param name="whileStatement">While statement object.</param>
        public WhileStatementTranslator(WhileStatement whileStatement)
        {
            WhileStatement = whileStatement;
        }

        /// <summary>
        /// Gets the file structure.
        /// </summary>
        protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        /// <summary>
        ///     Translasts WhileStatement object.
        /// </summary>
        string IStatementTranslator.Translate()
        {
            StatementManager.CurrentManager.IncLoopVarIndex();
            var loopVar = StatementManager.CurrentManager.GetLoopVar();
            // The condition is re-evaluated at the top of each pass; when it is falsy, break
            // leaves the loop.
            FileStructure.Append(loopVar + ": while(true) { \r\n" );
            FileStructure.Append($"var {loopVar} = {WhileStatement.Expression.ExpressionTranslator.Translate()}; \r\n");
            FileStructure.Append($"if (!{loopVar}) {{ \r\n break; \r\n }}");
            WhileStatement.Statement.StatementTranslator.Translate();
            FileStructure.Append("}");
            // Restores the loop index for sibling loops.
            StatementManager.CurrentManager.DecLoopVarIndex();
            return string.Empty;
        }
    }
}
