/*
 * Translates an ST assignment with one or more targets into Lua assignments written to the current
 * file structure, and provides helpers that build a plain 'target = value' string.
 */
using System.Linq;
using System.Text;
using TranslatorST;
using TranslatorST.Statement;
using TranslatorST.Variables;

namespace STtoLua.StatementTranslators {
    /// <inheritdoc />
    public class AssigmentTranslator : IStatementTranslator {
        private readonly Assigment Assigment;

        /// <inheritdoc />
        public AssigmentTranslator(Assigment assigment) {
            Assigment = assigment;
        }

        /// <inheritdoc />
        string IStatementTranslator.Translate() {
            // Identity comparison against the first target decides which value each target
            // receives.
            var firstVariable = Assigment.Variables.First();

            var translate = new StringBuilder();

            foreach (var variable in Assigment.Variables) {
                // The first target gets the expression and each later target is assigned from the
                // first, so for targets a and b the output is roughly 'a = expr b = a'.
                translate.Append(variable.VariableTranslator.Assign(variable == firstVariable
                                                                        ? Assigment.Exp
                                                                        : firstVariable) + " ");
            }

            // Output goes straight into the file structure, and the returned string is empty, so
            // the caller has nothing to emit.
            Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append(translate.ToString());

            return string.Empty;
        }

        public static string SimpleAssign(IVariable variable, string castExpression) {
            return SimpleAssign(variable.VariableTranslator.AsTarget(), castExpression);
        }

        /// <summary>
        /// No cast or terminator is added, so callers must pass an expression that is already cast.
        /// </summary>
        public static string SimpleAssign(string variable, string castExpression) {
            return variable + " = " + castExpression;
        }
    }
}
