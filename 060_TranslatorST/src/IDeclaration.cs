/*
 * A declaration that can be checked, emitted as text and tagged with an arbitrary object.
 */
namespace TranslatorST
{
    public interface IDeclaration
    {
        void CheckDeclare();
        string Declare();

        object Tag { get; set; }
    }
}
