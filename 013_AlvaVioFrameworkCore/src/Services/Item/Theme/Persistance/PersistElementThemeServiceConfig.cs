/*
 * Maps the XML element "ElementThemeService" onto an ElementThemeServiceConfig, keeping three
 * settings as string attributes. RestoreObject lets the base class restore the inherited
 * item-service settings first, then converts each non-empty attribute into its typed value. A
 * missing or empty attribute leaves the matching config field as it was.
 */
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Framework.Core.Services.Item.Theme;
using System;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.Services.Item.Theme.Persistance
{
    /// <summary>
    /// PersistElementThemeServiceConfig
    /// </summary>
    [XmlRoot("ElementThemeService")]
    public class PersistElementThemeServiceConfig : PersistItemServiceConfig
    {
        [XmlAttribute]
        public string ThemePropertyItemPath;
        [XmlAttribute]
        public string ThemePropertyItemProperty;
        [XmlAttribute]
        public string ResolveValues;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            // The cast throws InvalidCastException if the object being restored is not an
            // ElementThemeServiceConfig.
            var config = (ElementThemeServiceConfig)obj;
            if (!String.IsNullOrEmpty(ThemePropertyItemPath))
                config.ThemePropertyItemPath = ItemXPath.Parse(ThemePropertyItemPath, null);
            if (!String.IsNullOrEmpty(ThemePropertyItemProperty))
                config.ThemePropertyItemProperty = TypesManager.Instance.GetPropertyType(ThemePropertyItemProperty);
            // bool.Parse accepts "true" or "false" in any letter case and throws FormatException
            // for any other text, such as "1" or "yes".
            if (!String.IsNullOrEmpty(ResolveValues))
                config.ResolveValues = bool.Parse(ResolveValues);
        }
    }
}
