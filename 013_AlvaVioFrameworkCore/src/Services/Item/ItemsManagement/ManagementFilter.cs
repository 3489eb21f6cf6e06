using System.Diagnostics.CodeAnalysis;
using System.Resources;
using AlvaVio.Framework.Core.DataModel.Conditions;
using AlvaVio.Framework.Core.Services.Item.ValueProvider;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement
{
    /// <summary>
    /// Предоставляет определение фильтра для заполнения условий поиска наследуемого минимального набора дочерних объектов
    /// </summary>
    [ResourceHelper(typeof(LocalizeConst))]
    public class ManagementFilter
    {
        /// <summary> Значение false накладывает дополнительный фильтр "несистемные типы" при работе с управления объектами через интерфейс свойств </summary>
        [Persistent(SerializeNull = false)]
        public bool? FixedChildsList;

        /// <summary> Значение свойства ReadOnly для создаваемого объекта анкеты без учета его определения. Значение по умолчанию "true"(объект анкеты не редактируется) </summary>
        [Persistent(SerializeNull = false)]
        public ItemValueProvider DefaultReadOnly;
    }
}
