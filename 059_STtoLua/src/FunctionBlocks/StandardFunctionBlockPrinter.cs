/*
 * Prints standard library blocks, which are referenced by their own names. Fields are left
 * untransliterated, values are built with <Name>.new, and the type resolves to
 * TYPES.StandardFB.<Name> without any metadata being written.
 */
using TranslatorST.FunctionBlocks;

namespace STtoLua.FunctionBlocks
{
    public class StandardFunctionBlockPrinter : FunctionBlockPrinter
    {
        public static new FunctionBlockPrinter GetStandardFunctionBlockPrinter { get; }
        protected StandardFunctionBlockPrinter() { }

        static StandardFunctionBlockPrinter()
        {
            GetStandardFunctionBlockPrinter = new StandardFunctionBlockPrinter();
        }

        protected override string TransliteField(string field)
        {
            return field;
        }

        protected override string NewFB(FunctionBlock functionBlock)
        {
            return functionBlock.Name + ".new";
        }

        public override string TranslatedType(FunctionBlock functionBlock)
        {
            return "TYPES.StandardFB." + functionBlock.Name;
        }
    }
}
