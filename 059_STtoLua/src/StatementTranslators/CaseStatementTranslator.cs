/*
 * Turns an ST CASE statement into a Lua do-block. The block first stores the selector in a
 * variable named CASE, then tests the case elements one after another as nested if/else. Each
 * element's conditions and statement are written by CaseElementTranslator, and the outer method
 * adds the else branch and the matching ends.
 */
using TranslatorST;
using TranslatorST.Auxiliary;
using TranslatorST.DataTypes;
using TranslatorST.Expression;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators {
    /// <inheritdoc />
    internal class CaseStatementTranslator : IStatementTranslator {
        private readonly CaseStatement CaseStatement;
        /// <summary>
        /// Name of the Lua variable that holds the selector value; every element condition compares
        /// against it.
        /// </summary>
        private const string CASE = "CASE";

        /// <inheritdoc />
        public CaseStatementTranslator(CaseStatement caseStatement) {
            CaseStatement = caseStatement;
        }

        protected static FileStructure FileStructure {
            get { return Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure; }
        }

        /// <inheritdoc />
        public string Translate() {
            FileStructure.Append("do ");
            FileStructure.Append(" " + CASE + " = " + CaseStatement.Expression.ExpressionTranslator.Translate() + "; ");
            for (int i = 0; i < CaseStatement.CaseElements.Count; i++)
            {
                // Each element writes its own ' if ', so joining elements with 'else ' nests the
                // tests as 'else if' rather than 'elseif', and each nested if needs its own end.
                if (i != 0)
                FileStructure.Append("else ");

                CaseStatement.CaseElements[i].StatementTranslator.Translate();
            }

            // With an ELSE branch, its statement follows a final 'else ' inside the innermost if.
            if (CaseStatement.Else != null)
            {
                FileStructure.Append("else ");
                CaseStatement.Else.StatementTranslator.Translate();
                FileStructure.Append("end; ");
            }
            else
            {
                FileStructure.Append("end; ");
            }

            // Closes the Count-1 nested ifs left open. With three elements and an ELSE, the tail
            // is 'else s4 end; end; end; end;': three ends for the ifs and one for do.
            for (int i = 0; i < CaseStatement.CaseElements.Count-1; i++)
            {
                FileStructure.Append("end; ");

            }

            FileStructure.Append("end; ");
            return string.Empty;
        }

        /// <summary>
        /// Uses the outer class's FileStructure, so it writes into the same current generator
        /// output.
        /// </summary>
        internal class CaseElementTranslator : IStatementTranslator {
            public CaseStatement.CaseElement CaseElement { get; set; }

            public string Translate() {
                FileStructure.Append(" if ");

                for (int i = 0; i < CaseElement.CaseList.Count; i++) {
                    object caseList = CaseElement.CaseList[i];

                    // A subrange becomes an inclusive range test; for example, 1..5 gives '(1 <=
                    // CASE and CASE<=5)'.
                    var subrange = caseList as SubrangeType.Subrange;
                    if (subrange != null) {
                        FileStructure.Append("(" + subrange.BeginCnst + " <= " + CASE + " and " + CASE + "<=" +
                                             subrange.EndCnst + ")");
                    }
                    else {
                        // Any entry that is not a subrange is cast to Value, and an entry of
                        // another kind throws InvalidCastException.
                        var item = (Value) caseList;
                        FileStructure.Append(CASE + "==" + item.ExpressionTranslator.Translate());
                    }

                    // Entries of one element are joined with ' or ', so a match on any of them
                    // selects that element's statement.
                    if (i != CaseElement.CaseList.Count - 1)
                        FileStructure.Append(" or ");
                }

                FileStructure.Append(" then ");
                CaseElement.Statment.StatementTranslator.Translate();
                return string.Empty;
            }
        }
    }
}
