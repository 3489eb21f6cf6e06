using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Helper;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя переменной - имя элемента без групп в форме ST.
    /// </summary>
    public class UngroupedNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            return inst.UngroupedName.ToST();
        }
    }
}
