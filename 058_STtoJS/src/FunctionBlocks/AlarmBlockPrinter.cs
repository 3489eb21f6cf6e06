/*
 * Provides one shared function-block printer for alarm blocks, built by the static constructor
 * behind a protected constructor. Every alarm block is constructed with the fixed text
 * AlarmCondition.new, whatever the block, and field names go through Transliter.TransliteChars.
 */
using TranslatorST.FunctionBlocks;
using AlvaVio.Library.LanguageService;

namespace STtoJS.FunctionBlocks
{
    public class AlarmBlockPrinter : FunctionBlockPrinter
    {
        public static FunctionBlockPrinter GetBlockPrinter { get; private set; }

        protected AlarmBlockPrinter()
        {
        }

        static AlarmBlockPrinter()
        {
            GetBlockPrinter = new AlarmBlockPrinter();
        }

        protected override string TransliteField(string field)
        {
            return Transliter.TransliteChars(field);
        }

        protected override string NewFB(FunctionBlock functionBlock)
        {
            return "AlarmCondition.new";
        }

    }

    public class AlarmPrinter : FunctionBlockPrinter
    {

    }

}
