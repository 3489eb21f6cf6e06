using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;

namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// Интерфейс для поризации объектов к возможным динамизациям 
    /// описание дефолтоных значений объектов под конкретную динамизацию
    /// </summary>
    public interface IValueTypeConverter
    {
        /// <summary>
        /// Default value for the item, worked out in the context of the given context item.
        /// </summary>
        object GetDefaultValue(ItemInstance item, ItemInstance contextItem);
    }
}
