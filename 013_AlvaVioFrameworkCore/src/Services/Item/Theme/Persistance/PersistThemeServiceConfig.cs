/*
 * Maps the XML element "ThemeService" onto a ThemeServiceConfig. After the base settings are
 * restored, the ValueProperty attribute name is resolved through TypesManager into the
 * PropertyType that ThemeService reads parameter values from.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Framework.Core.Services.Item.Theme;
using System;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Item.Theme.Persistance
{
    /// <summary>
    /// PersistThemeServiceConfig
    /// </summary>
    [XmlRoot("ThemeService")]
    public class PersistThemeServiceConfig : PersistItemServiceConfig
    {
        [XmlAttribute]
        public string ValueProperty;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (ThemeServiceConfig)obj;
            // An empty or absent attribute keeps the config's existing ValueProperty.
            if (!String.IsNullOrEmpty(ValueProperty))
                config.ValueProperty = TypesManager.Instance.GetPropertyType(ValueProperty);
        }
    }
}
