using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Theme.Persistance;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Item.Theme
{
    /// <summary>
    /// Конфигурация темы элемента: свойство элемента по пути ThemePropertyItemPath задает тему
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(PersistElementThemeServiceConfig))]
    public class ElementThemeServiceConfig : ItemServiceConfig
    {
        public ItemXPath ThemePropertyItemPath;

        public PropertyType ThemePropertyItemProperty;

        public bool ResolveValues;
    }
}
