namespace STtoJS.StatementTranslators
{
    using TranslatorST.Auxiliary;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;

    /// <summary>
    ///     Statement list translator.
    /// </summary>
    internal class StatementListTranslator : IStatementTranslator
    {
        private readonly StatementList StatementList;

        /// <summary>
        ///     Initializes a new instance of the <see cref="StatementListTranslator" /> class.
        /// </summary>
        /// <param name="statementList">StatementList object.</param>
        public StatementListTranslator(StatementList statementList)
        {
            StatementList = statementList;
        }

        /// <summary>
        /// Gets the file structure.
        /// </summary>
        /// <value>
        /// The file structure.
        /// </value>
        protected FileStructure FileStructure
            => GetTranslationSettings.CurrentCodeGenerator.FileStructure;


        /// <summary>
        ///     Translate StatementList object.
        /// </summary>
        string IStatementTranslator.Translate()
        {
            // Statements are translated in order, each appending straight to FileStructure.
            foreach (var statement in StatementList.Statements)
            {
                statement.StatementTranslator.Translate();
            }
            return string.Empty;
        }
    }
}
