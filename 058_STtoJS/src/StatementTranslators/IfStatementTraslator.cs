namespace STtoJS.StatementTranslators
{
    using TranslatorST.Auxiliary;
    using TranslatorST.Expression;
    using static TranslatorST.Settings;
    using TranslatorST.Statement;

    /// <summary>
    /// IfStatement Translator.
    /// </summary>
    /// <seealso cref="TranslatorST.Statement.IStatementTranslator" />
    internal class IfStatementTraslator : IStatementTranslator
    {
        private readonly IfStatemnet IfStatement;

        /// <summary>
        /// Initializes a new instance of the <see cref="IfStatementTraslator"/> class.
        /// </summary>
        /// <param name="ifStatemnet">The IfStatement object.</param>
        public IfStatementTraslator(IfStatemnet ifStatemnet)
        {
            this.IfStatement = ifStatemnet;
        }

        /// <summary>
        /// Translates the IfStatement object.
        /// </summary>
        string IStatementTranslator.Translate()
        {
            // Translate and open if block
            this.IfStatement.IfThen.StatementTranslator.Translate();

            // Translate and open else-if blocks
            if (this.IfStatement.ElseIfList != null)
            {
                // Each ELSIF appends "} else {" followed by a new if, so it nests one level
                // deeper.
                this.IfStatement.ElseIfList.ForEach(
                    elseIf =>
                        {
                            elseIf.StatementTranslator.Translate();
                            
                        });
                
            }

            // Translate else blocks
            if (this.IfStatement.Else != null)
            {
                FileStructure.Append(" } else { ");
                // The temp-variable counter restarts for each branch, because the branches are
                // alternatives and can reuse the same names.
                StatementManager.CurrentManager.ResetTempVar();
                this.IfStatement.Else.StatementTranslator.Translate();
                FileStructure.Append(" } ");
            }
            else
            {
                // Closes the innermost if or else-if block.
                FileStructure.Append(" } ");
            }




            // Close else-if statements
            if (this.IfStatement.ElseIfList != null)
            {
                // One extra brace per ELSIF closes the else blocks that the ELSIF translators
                // opened.
                this.IfStatement.ElseIfList.ForEach(
                    st =>
                    {
                        FileStructure.Append(" } ");
                    });
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the file structure.
        /// </summary>
        /// <value>
        /// The file structure.
        /// </value>
        private static FileStructure FileStructure => GetTranslationSettings.CurrentCodeGenerator.FileStructure;

        /// <summary>
        /// IfThenStatement Translator.
        /// </summary>
        /// <seealso cref="TranslatorST.Statement.IStatementTranslator" />
        internal class IfThenStatementTranslator : IStatementTranslator
        {
            private readonly IfStatemnet.IfThenStatement IfThenStatement;

            /// <summary>
            /// Initializes a new instance of the <see cref="IfThenStatementTranslator"/> class.
            /// </summary>
            /// <param name="ifThenStatement">The IfThenStatement object.</param>
            public IfThenStatementTranslator(IfStatemnet.IfThenStatement ifThenStatement)
            {
                this.IfThenStatement = ifThenStatement;
            }

            /// <summary>
            /// Translates the IfThenStatement object.
            /// </summary>
            public virtual string Translate()
            {
                // Leaves the brace open; IfStatementTraslator is responsible for closing it.
                FileStructure.AppendFormat("if ({0}) {{ \r\n", IfThenStatement.Expression.ExpressionTranslator.Translate());
                StatementManager.CurrentManager.ResetTempVar();
                IfThenStatement.Then.StatementTranslator.Translate();
                return string.Empty;
            }
        }

        /// <summary>
        /// ElseIfStatemnet Translator.
        /// </summary>
        /// <seealso cref="TranslatorST.Statement.IStatementTranslator" />
        internal class ElseIfStatementTranslator : IfThenStatementTranslator
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ElseIfStatementTranslator"/> class.
            /// </summary>
            /// <param name="ifThenStatement">The IfThenStatement object.</param>
            public ElseIfStatementTranslator(IfStatemnet.IfThenStatement ifThenStatement)
                : base(ifThenStatement)
            {
            }

            /// <summary>
            /// Translates the ElseIfStatemnet object.
            /// </summary>
            public override string Translate()
            {
                // Closes the previous branch and opens an else holding a nested if.
                FileStructure.Append(" } else { ");
                base.Translate();
                return string.Empty;
            }
        }
    }
}
