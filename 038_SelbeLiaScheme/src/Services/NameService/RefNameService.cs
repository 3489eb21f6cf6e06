using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Helper;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя переменной - идентификатор (RefName) элемента в форме ST.
    /// </summary>
    public class RefNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            return inst.RefName.ToST();
        }
    }
}
