// Временная замена FunctionBlocks/ScaleBlockPrinter.cs, пока проект 013 (AlvaVio.Framework.Core) не собирает
// ItemInstance: тот же класс, но тип элемента из Tag читается без ссылки на ItemInstance (dynamic).
// Когда ItemInstance войдет в сборку 013, этот файл удаляется, а ScaleBlockPrinter.cs возвращается в сборку
// (строка Compile Remove в STtoLua.csproj).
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
            if (((dynamic)functionBlock.Tag).ItemType.TypeName == "SelbeLia.Scale.DI")
            {
                return "ScaleDICondition.new";
            }
            else return "ScaleCondition.new";
        }
    }
}
