using System;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.Services.Base.Persistance;

namespace AlvaVio.Framework.Core.Services.Project.VersionConverter.Persistance
{
    /// <summary>
    /// &lt;ProjectVersionConverterService CurrentVersion="1.0" RequiredVersion="1.0"/&gt;
    /// </summary>
    [XmlRoot("ProjectVersionConverterService")]
    public class PersistProjectVersionConverterServiceConfig : PersistServiceBaseConfig
    {
        [XmlAttribute]
        public string CurrentVersion;

        [XmlAttribute]
        public string RequiredVersion;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (ProjectVersionConverterServiceConfig)obj;
            if (!string.IsNullOrEmpty(CurrentVersion))
                config.CurrentVersion = Version.Parse(CurrentVersion);
            if (!string.IsNullOrEmpty(RequiredVersion))
                config.RequiredVersion = Version.Parse(RequiredVersion);
        }
    }
}
