/*
 * Printer for built-in function blocks. Field names are kept untransliterated, instances are
 * created through the StandardFB. prefix, and the type name is returned without registering
 * metadata.
 */
using TranslatorST;
using TranslatorST.FunctionBlocks;
using AlvaVio.Library.LanguageService;

namespace STtoJS.FunctionBlocks
{
    public class StandardFunctionBlockPrinter : FunctionBlockPrinter
    {
        public static new FunctionBlockPrinter GetStandardFunctionBlockPrinter { get; private set; }

        protected StandardFunctionBlockPrinter() { }

        static StandardFunctionBlockPrinter()
        {
            GetStandardFunctionBlockPrinter = new StandardFunctionBlockPrinter();
        }

        /// <summary>
        /// Built-in block fields are emitted with their ST names as written.
        /// </summary>
        protected override string TransliteField(string field)
        {
            return field;
        }

        /// <summary>
        /// The block name is transliterated here. TranslatedType below uses the raw name.
        /// </summary>
        protected override string NewFB(FunctionBlock functionBlock)
        {
            return string.Format(" new {0}()", StandardFBPref + Transliter.Translite(functionBlock.Name));
        }

        /// <summary>
        /// This override does not call CreateMetadata, so naming a built-in type adds no metadata
        /// entry.
        /// </summary>
        public override string TranslatedType(FunctionBlock functionBlock)
        {
            return StandardFBPref + functionBlock.Name;
        }
    }
}
