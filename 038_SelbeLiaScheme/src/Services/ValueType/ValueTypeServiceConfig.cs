using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers;
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.UI.Services.Visual.Document.Persistance;

namespace SelbeLia.Scheme.Services.ValueType
{
    /// <summary>
    /// Конфигурация <see cref="ValueTypeService" />: свойства типа и значения, связь с типом.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistValueTypeServiceConfig))]
    public class ValueTypeServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Свойство с именем типа значения.
        /// </summary>
        public PropertyType TypeProperty;

        /// <summary>
        /// Свойство со значением.
        /// </summary>
        public PropertyType ValueProperty;

        /// <summary>
        /// Связь с элементом сложного типа.
        /// </summary>
        public LinkType TypeLink;

        /// <summary>
        /// Свойство приращения значения (нумерация) и узел, от которого оно отсчитывается.
        /// </summary>
        public PropertyType IncrementProperty;
        public ItemXPath IncrementBasePath;

        /// <summary>
        /// Запрет автоматического преобразования значения при смене типа.
        /// </summary>
        public bool DenyAutoConvert;

        /// <summary>
        /// Значение запрашивается у темы.
        /// </summary>
        public bool RequestThemeValue;

        /// <summary>
        /// Условие, при котором значение доступно.
        /// </summary>
        public ConditionBase ValueCondition;

        /// <summary>
        /// Преобразователь значения по умолчанию.
        /// </summary>
        public TypeConverterDef ValueConverter;

        /// <summary>
        /// Редактор типа в сетке свойств (имя типа).
        /// </summary>
        public string UIValueTypeEditor;
    }
}
