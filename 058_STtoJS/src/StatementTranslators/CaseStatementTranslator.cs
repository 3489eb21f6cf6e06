namespace STtoJS.StatementTranslators
{
    using TranslatorST.Auxiliary;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;

    /// <summary>
    ///     Case Statement translator.
    /// </summary>
    internal class CaseStatementTranslator : IStatementTranslator
    {
        private const string CASE = "CASE";
        private readonly CaseStatement CaseStatement;

        /// <summary>
        ///     Initializes a new instance of the <see cref="CaseStatementTranslator" /> class.
        /// </summary>
        /// <param name="caseStatement">CaseStatement object.</param>
        public CaseStatementTranslator(CaseStatement caseStatement)
        {
            CaseStatement = caseStatement;
        }

        /// <summary>
        ///     Gets the file structure.
        /// </summary>
        /// <value>The file structure.</value>
        protected static FileStructure FileStructure
            => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        /// <summary>
        ///     Class for translating CaseStatement object.
        /// </summary>
        public string Translate()
        {
            // The CASE selector is evaluated once into a var of a plain block, so the body runs
            // with the function's this, and EXIT and RETURN reach the enclosing loop and function.
            // A nested CASE reuses the var only after this switch has chosen its element.
            FileStructure.Append("  { \r\n");
            FileStructure.Append($"{"var CASE = "}{CaseStatement.Expression.ExpressionTranslator.Translate()}; \r\n");
            // switch(true) lets each case label be a full boolean test, so ranges and lists of
            // values can share one label.
            FileStructure.Append(" switch(true) {");
            // Each element emits its own case label and body; the break appended after it keeps
            // control from falling through into the next element.
            for (var i = 0; i < CaseStatement.CaseElements.Count; i++)
            {
                CaseStatement.CaseElements[i].StatementTranslator.Translate();
                FileStructure.Append(" break; ");
            }
            // Without an ELSE no default label is emitted, and a selector that matches no element
            // runs nothing.
            if (CaseStatement.Else != null)
            {
                FileStructure.Append("\r\n default: ");
                CaseStatement.Else.StatementTranslator.Translate();
                FileStructure.Append(" break; ");
            }
            // Closes the switch and the block, in that order.
            FileStructure.Append("} }");
            // Output goes to FileStructure as a side effect; the return value is always empty.
            return string.Empty;
        }

        /// <summary>
        ///     CaseElementTranslator class.
        /// </summary>
        internal class CaseElementTranslator : IStatementTranslator
        {
            /// <summary>
            ///     CaseElement object.
            /// </summary>
            public CaseStatement.CaseElement CaseElement { get; set; }

            /// <summary>
            ///     Translate CaseElement object.
            /// </summary>
            public string Translate()
            {
                // All entries of one element are joined with || inside a single case label, for
                // example "case (CASE==1 || (2 <= CASE && CASE<=5)):".
                FileStructure.Append(" case (");
                for (var i = 0; i < CaseElement.CaseList.Count; i++)
                {
                    var singleCase = CaseElement.CaseList[i];
                    if (singleCase is TranslatorST.DataTypes.SubrangeType.Subrange)
                    {
                        var subrange = (TranslatorST.DataTypes.SubrangeType.Subrange) singleCase;
                        // Both subrange bounds are inclusive.
                        FileStructure.Append($"{"("}{subrange.BeginCnst}{" <= CASE && CASE<="}{subrange.EndCnst}{")"}");
                    }
                    else
                    {
                        // Any entry that is not a subrange is cast to a Value, so other kinds of
                        // entry fail here with a cast exception.
                        var exp = (TranslatorST.Expression.Value) singleCase;
                        FileStructure.Append("CASE==" + exp.ExpressionTranslator.Translate());
                    }
                    if (i != CaseElement.CaseList.Count - 1)
                    {
                        FileStructure.Append(" || ");
                    }
                }
                FileStructure.Append("):\r\n");
                CaseElement.Statment.StatementTranslator.Translate();
                return string.Empty;
            }
        }
    }
}
