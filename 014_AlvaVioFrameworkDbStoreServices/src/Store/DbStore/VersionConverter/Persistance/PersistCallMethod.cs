using System.Xml.Serialization;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter.Persistance
{
    /// <summary>
    /// Метод конвертера (с параметром DbDriver), вызываемый на шаге обновления схемы
    /// </summary>
    public class PersistCallMethod
    {
        [XmlAttribute]
        public string Name;
    }
}
