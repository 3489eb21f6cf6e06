/*
 * Renders one statement as translated text through Translate.
 */
namespace TranslatorST.Statement
{
    public interface IStatementTranslator
    {
        string Translate();
    }
}
