using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Common;

namespace SelbeLia.Scheme.Services.NameService
{
    /// <summary>
    /// Имя типа - значение SubTypeName элемента (имя базового блока среды исполнения).
    /// </summary>
    public class SubTypeNameService : INameService
    {
        public string GetName(ItemInstance inst)
        {
            return inst.GetPropertyValue<string>(CommonProperties.SubTypeName);
        }
    }
}
