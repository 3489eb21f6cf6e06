/*
 * Translates a parameter proxy only as a value to read. The text is the current statement
 * manager's CurTempVar followed by the transliterated characters of the proxy name. Every other
 * member throws NotSupportedException.
 */
using TranslatorST.Expression;
using TranslatorST.FunctionBlocks;
using TranslatorST.Statement;
using TranslatorST.Var;
using AlvaVio.Library.LanguageService;

namespace STtoJS.VarTranslators
{
    public class ParameterVarProxyTranslator : IVarTranslator, IValueSaver
    {
        private readonly ParameterVarProxy _parameterVarProxy;

        public ParameterVarProxyTranslator(ParameterVarProxy parameterVarProxy)
        {
            _parameterVarProxy = parameterVarProxy;
        }

        public string Translate()
        {
            // The prefix is read from StatementManager.CurrentManager when the call runs, so the
            // same proxy yields different text under different managers, and the two parts are
            // joined with no separator.
            return STtoJS.StatementTranslators.StatementManager.CurrentManager.CurTempVar + Transliter.TransliteChars(_parameterVarProxy.Name) ;
        }

        public string Assign(IExpression expression)
        {
            throw new System.NotSupportedException();
        }

        public string AsTarget()
        {
            throw new System.NotSupportedException();
        }

        public string DeclareProperty()
        {
            throw new System.NotSupportedException();
        }

        public string DeclareField()
        {
            throw new System.NotSupportedException();
        }

        public string AsFuncParam()
        {
            throw new System.NotSupportedException();
        }

        public string Name()
        {
            throw new System.NotSupportedException();
        }

        public Value Value
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }
    }
}
