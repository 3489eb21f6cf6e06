using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace SelbeLia.Controllers.RT.Services.Persistance
{
    /// <summary>
    /// Класс-сериализатор для сервиса отладки элемента
    /// </summary>
    [XmlRoot("ItemDebugService")]
    public class PersistItemDebugServiceConfig : PersistServiceBaseConfig
    {
        [XmlAttribute()]
        public string ReadItemPath { get; set; }

        [XmlAttribute()]
        public string WriteItemPath { get; set; }

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);

            var config = (ItemDebugServiceConfig)obj;
            config.ReadItemPath = ReadItemPath;
            config.WriteItemPath = WriteItemPath;
        }
    }
}
