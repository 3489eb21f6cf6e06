/*
 * Holds the XML form of the visual creator settings. RestoreObject runs the base restore, then
 * copies Style and VisualClass as plain strings into VisualCreatorServiceConfig, which turns the
 * class name into a Type itself.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Visual;

namespace AlvaVio.Framework.Core.Services.Visual.VisualCreator.Persistance
{
    [XmlRoot("VisualCreator")]
    public class PersistVisualCreatorServiceConfig : PersistServiceBaseConfig
    {
        //Настройки
        [DisplayName("Стиль элемента")]
        [Browsable(false)]
        public string Style { get; set; }

        [DisplayName("Класс элемента")]
        public string VisualClass { get; set; }

        public override void RestoreObject(Object obj, object context)
        {
            base.RestoreObject(obj, context);

            var Config = (VisualCreatorServiceConfig)obj;
            Config.Style = Style;
            // VisualClass here is only a name and fills VisualClassName, not the resolved Type.
            Config.VisualClassName = VisualClass;
        }
    }
}
