/*
 * An AlarmBlock that differs only in its printer: the scale-block printer from the translation
 * settings. The constructor passes everything to the base.
 */
using TranslatorST.DataTypes.Specification;
using static TranslatorST.Parser.BaseParser;
using TranslatorST.Statement;
using TranslatorST.Var;

namespace TranslatorST.FunctionBlocks
{
    public class ScaleBlock : AlarmBlock
    {
        public ScaleBlock(string name, Statement.Statement fucntionBlockBody, ParserStateClass parserState)
            : base(name, fucntionBlockBody, parserState)
        {}

        public override IStaticFunctionBlockPrinter FunctionBlockPrinter 
        {
            get { return Settings.GetTranslationSettings.ScaleBlockPrinter; }
        }
    }
}
