using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.Theme.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.Theme
{
    /// <summary>
    /// Конфигурация сервиса тем.
    /// </summary>
    [SerializationTypeAttribute(SerializationType.Xml, typeof(PersistThemeServiceConfig))]
    public class ThemeServiceConfig : ItemServiceConfig
    {
        /// <summary>
        /// Тип поля значения параметра темы.
        /// </summary>
        public PropertyType ValueProperty;
    }
}
