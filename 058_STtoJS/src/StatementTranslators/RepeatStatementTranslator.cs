namespace STtoJS.StatementTranslators
{
    using TranslatorST.Auxiliary;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;

    /// <summary>
    ///     Repeat Statement translator.
    /// </summary>
    internal class RepeatStatementTranslator : IStatementTranslator
    {
        private readonly RepeatStatement RepeatStatement;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RepeatStatementTranslator" /> class.
        /// </summary>
        /// <param name="repeatStatement">Repeat statement object.</param>
        public RepeatStatementTranslator(RepeatStatement repeatStatement)
        {
            RepeatStatement = repeatStatement;
        }

        /// <summary>
        /// Gets the file structure.
        /// </summary>
        protected FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        /// <summary>
        ///     Translate Repeat Statement object.
        /// </summary>
        string IStatementTranslator.Translate()
        {
            // The REPEAT condition is held in its own numbered loop variable so nested loops do
            // not clash.
            StatementManager.CurrentManager.IncLoopVarIndex();
            var loopVar = StatementManager.CurrentManager.GetLoopVar();
            FileStructure.AppendFormat("var {0} = null; \r\n", loopVar);
            // do-while runs the body at least once, as REPEAT requires.
            FileStructure.Append(loopVar + ": do { \r\n");
            RepeatStatement.Statement.StatementTranslator.Translate();
            FileStructure.Append(loopVar + " = ");
            // The condition translator's return value is ignored, so it must append its text to
            // FileStructure itself.
            RepeatStatement.Expression.ExpressionTranslator.Translate();
            // The loop continues until the stored value is truthy.
            FileStructure.AppendFormat("; \r\n }} while (!{0});", loopVar);
            StatementManager.CurrentManager.DecLoopVarIndex();
            return string.Empty;
        }
    }
}
