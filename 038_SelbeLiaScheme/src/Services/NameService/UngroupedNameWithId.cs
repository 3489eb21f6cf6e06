using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Helper;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя переменной - имя элемента без групп и его номер: "Name_ID_17" (точки заменяются на "_").
    /// </summary>
    public class UngroupedNameWithId : INameService
    {
        public static string GetNameImpl(ItemInstance inst)
        {
            return inst.UngroupedName.Replace('.', '_').ToST() + "_ID_" + inst.Id;
        }

        public string GetName(ItemInstance inst)
        {
            return GetNameImpl(inst);
        }
    }
}
