/*
 * Translates a reference to a proxied parameter as a read-only name: the current statement
 * manager's temporary variable followed by the parameter name with transliterated characters.
 * Every other operation, including assignment, declaration, Name and Value, throws
 * NotSupportedException. The proxy can therefore only appear where its value is read.
 */
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Var;

namespace STtoLua.VarTranslators {
    /// <inheritdoc cref="IVarTranslator" />
    public class ParameterVarProxyTranslator : IVarTranslator {
        private readonly ParameterVarProxy _parameterVarProxy;

        /// <inheritdoc />
        public ParameterVarProxyTranslator(ParameterVarProxy parameterVarProxy) {
            _parameterVarProxy = parameterVarProxy;
        }

        /// <inheritdoc />
        public string Translate() {
            // Requires StatementManager.CurrentManager to be set when this runs, and the result
            // changes with that manager's current temporary variable.
            return StatementTranslators.StatementManager.CurrentManager.CurTempVar +
                   Transliter.TransliteChars(_parameterVarProxy.Name);
        }

        /// <inheritdoc />
        public string Assign(IExpression expression) {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public string AsTarget() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public string DeclareProperty() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public string DeclareField() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public string AsFuncParam() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public string Name() {
            throw new System.NotSupportedException();
        }

        /// <inheritdoc />
        public Value Value {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }
    }
}
