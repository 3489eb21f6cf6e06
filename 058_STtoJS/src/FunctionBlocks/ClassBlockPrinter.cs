/*
 * Provides one shared printer, built by the static constructor, for function blocks treated as
 * classes. Each instance is constructed with the block's name passed through Transliter.Translite
 * followed by ".new".
 */
using TranslatorST.FunctionBlocks;
using AlvaVio.Library.LanguageService;

namespace STtoJS.FunctionBlocks
{
    public class ClassBlockPrinter : FunctionBlockPrinter
    {
        public static FunctionBlockPrinter GetClassBlockPrinter { get; private set; }

        protected ClassBlockPrinter()
        {
        }

        static ClassBlockPrinter()
        {
            GetClassBlockPrinter = new ClassBlockPrinter();
        }

        protected override string NewFB(FunctionBlock functionBlock)
        {
            return Transliter.Translite(functionBlock.Name) + ".new";
        }
    }
}
