/*
 * Printer bound to one function that returns the function's declaration text.
 */
namespace TranslatorST.FunctionBlocks
{
    public interface IFucntionPrinter
    {
        string DeclareFunction();
    }
}
