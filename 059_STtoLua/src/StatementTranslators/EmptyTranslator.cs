/*
 * Statement translator that emits nothing. One shared instance is created by the static
 * constructor, and the private constructor prevents any others.
 */
using TranslatorST.Statement;

namespace STtoLua.StatementTranslators {
    /// <inheritdoc />
    public class EmptyTranslator : IStatementTranslator {
        private EmptyTranslator() {
        }

        static EmptyTranslator() {
            Translator = new EmptyTranslator();
        }

        /// <summary>
        /// Статический экземпляр <see cref="EmptyTranslator"/>.
        /// </summary>
        public static IStatementTranslator Translator { get; }

        #region IStatementTranslator

        /// <inheritdoc />
        public string Translate() {
            return string.Empty;
        }

        #endregion
    }
}
