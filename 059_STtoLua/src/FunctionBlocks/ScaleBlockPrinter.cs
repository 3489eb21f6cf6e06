/*
 * Prints scale alarms like other alarms but picks the Lua constructor from the block's item type.
 * One fixed type name selects ScaleDICondition.new, and every other type gets ScaleCondition.new.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using TranslatorST.FunctionBlocks;

namespace STtoLua.FunctionBlocks
{
    public class ScaleBlockPrinter : AlarmBlockPrinter
    {
        public new static FunctionBlockPrinter GetBlockPrinter { get; }

        static ScaleBlockPrinter()
        {
            GetBlockPrinter = new ScaleBlockPrinter();
        }

        protected override string NewFB(FunctionBlock functionBlock)
        {
            if ((functionBlock.Tag as AlvaVio.Framework.Core.DataModel.Instances.ItemInstance).ItemType.TypeName == "SelbeLia.Scale.DI")
            {
                return "ScaleDICondition.new";
            }
            else return "ScaleCondition.new";
        }
    }
}
