namespace STtoJS.StatementTranslators
{
    using TranslatorST.Statement;

    /// <summary>
    /// Empty translator for empty statements.
    /// </summary>
    public class EmptyTranslator:IStatementTranslator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EmptyTranslator"/> class.
        /// </summary>
        private EmptyTranslator() { }

        /// <summary>
        /// Gets the translator.
        /// </summary>
        /// <value>
        /// The translator.
        /// </value>
        public static IStatementTranslator Translator { get; private set; } = new EmptyTranslator();

        /// <summary>
        /// Class for translating empty statements.
        /// </summary>
        public string Translate()
        {
            // Empty statements emit nothing at all.
            return string.Empty;
        }
    }
}
