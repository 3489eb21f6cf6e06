/*
 * Translates ST EXIT into a Lua break written to the current file structure, and returns an empty
 * string like the other statement translators.
 */
using TranslatorST;
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators {
    /// <inheritdoc />
    internal class ExitStatementTranslator : IStatementTranslator {
        public string Translate() {
            Settings.GetTranslationSettings.CurrentCodeGenerator.FileStructure.Append("break;");
            return string.Empty;
        }
    }
}
