/*
 * SFC element translator that gives field declaration text, field initialization text and
 * invocation text.
 */
using TranslatorST.Auxiliary;

namespace TranslatorST.SFC
{
    public interface ISFCStatementTranslator
    {
        string DeclareField();
        string InitField();
        string Invoke();
    }
}
