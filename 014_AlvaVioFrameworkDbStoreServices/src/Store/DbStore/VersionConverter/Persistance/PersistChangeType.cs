using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter.Persistance
{
    /// <summary>
    /// Переименование типа в базе на шаге обновления схемы
    /// </summary>
    public class PersistChangeType
    {
        [XmlAttribute]
        public TypeKind Kind;

        [XmlAttribute]
        public string OldName;

        [XmlAttribute]
        public string NewName;
    }
}
