/*
 * Printer shared by all functions. It declares a function, either returning the text or taking
 * start and end lines and returning nothing, and it translates standard and user function names.
 */
namespace TranslatorST.FunctionBlocks
{
    public interface IStaticFunctionPrinter
    {
        void DeclareFunction(Function function, int startLine, int endLine);
        string DeclareFunction(Function function);
        string TranslateStandartFunction(string name);
        string TranslateFunctionName(string name);
    }
}
