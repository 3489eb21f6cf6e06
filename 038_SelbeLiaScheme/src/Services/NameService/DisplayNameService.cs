using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Helper;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя переменной - отображаемое имя элемента в форме ST.
    /// </summary>
    public class DisplayNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            return inst.DisplayName.ToST();
        }
    }
}
