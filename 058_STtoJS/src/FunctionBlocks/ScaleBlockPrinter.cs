/*
 * A block printer derived from AlarmBlockPrinter that creates every instance as
 * ScaleCondition.new, ignoring the block's name. TranslateValue therefore yields, for example,
 * "ScaleCondition.new({...}) ".
 */
using TranslatorST;
using TranslatorST.Expression;
using TranslatorST.DataTypes;
using TranslatorST.Var;
using TranslatorST.Errors;
using TranslatorST.FunctionBlocks;

namespace STtoJS.FunctionBlocks
{
    public class ScaleBlockPrinter : AlarmBlockPrinter
    {
        public static new FunctionBlockPrinter GetBlockPrinter { get; private set; }

        static ScaleBlockPrinter()
        {
            GetBlockPrinter = new ScaleBlockPrinter();
        }

        protected override string NewFB(FunctionBlock functionBlock)
        {
            return "ScaleCondition.new";
        }
    }
}
