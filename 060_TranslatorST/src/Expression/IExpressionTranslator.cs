/*
 * Renders one node as translated text through Translate.
 */
namespace TranslatorST.Expression
{
    public interface IExpressionTranslator
    {
        string Translate();
    }
}
