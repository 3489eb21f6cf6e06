using System.Collections.Generic;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionConverter.Persistance
{
    /// <summary>
    /// Конфигурация конвертера версий хранилища в XML типов: текущая и требуемая версии схемы и шаги обновления
    /// </summary>
    [XmlRoot("DbStoreVersionConverterService")]
    public class PersistDbStoreVersionConverterServiceConfig : PersistServiceBaseConfig
    {
        [XmlAttribute]
        public int CurrentVersion;

        [XmlAttribute]
        public int RequiredVersion;

        [XmlElement("VersionUpdate")]
        public List<VersionUpdate> VersionUpdates;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (DbStoreVersionConverterServiceConfig)obj;
            config.CurrentVersion = CurrentVersion;
            config.RequiredVersion = RequiredVersion;
            if (VersionUpdates != null)
                config.VersionUpdates.AddRange(VersionUpdates);
        }
    }
}
