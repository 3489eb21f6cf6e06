using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Services.ValueType;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя типа переменной в ST.
    /// </summary>
    public class StTypeNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            var service = inst.GetService<ValueTypeService>();
            return service != null ? service.ValueTypeStringST : null;
        }
    }
}
