/*
 * Holds the system root's database provider settings for the instance database and the
 * stored-parameters database. OcSystemSettings is the working object: built with a system root, it
 * reads an OcSystemSettingsPersist stored on that item, and Save writes a new persist copy back.
 * OcSystemSettingsPersist is the XML-serialized form, and its fields are copied one to one in both
 * directions.
 */
using System.Xml.Serialization;
using SelbeLia.DB;
using SelbeLia.Hlp;
using SelbeLia.Config;
using AlvaVio.Library.Persistence;
using AlvaVio.Library.Types;

namespace SelbeLia.RT.ObjectCall.Persist
{
    [Property( "PropID", 30)]
    [SerializationType( SerializationType.Xml )]
    public class OcSystemSettingsPersist: ItemSettingsBase<OcSystemSettingsPersist>
    {
        [XmlAttribute]
        public int SetsProviderID;
        [XmlAttribute]
        public int DataProviderID;
        /// <summary>
        /// Both server types start as Embedded, and stay so when the stored XML omits them.
        /// </summary>
        [XmlAttribute]
        public DbServerType SetsServerType = DbServerType.Embedded;
        [XmlAttribute]
        public DbServerType DataServerType = DbServerType.Embedded;

        public OcSystemSettingsPersist()
        {
        }

        public OcSystemSettingsPersist( OcSystemSettings settings )
        {
            SetsProviderID = settings.SetsProviderID;
            DataProviderID = settings.DataProviderID;
            SetsServerType = settings.SetsServerType;
            DataServerType = settings.DataServerType;
        }
    }

    public class OcSystemSettings
    {
        public const string SetsDbDisplayName = "База экземпляров проекта";
        public const string DataDbDisplayName = "База хранимых параметров проекта";

        public SystemRootHlp SystemRoot 
        {
            get;
            private set;
        }

        private int _SetsProviderID;
        public int SetsProviderID
        {
            get 
            {
                return _SetsProviderID;
            }
            set
            {
                _SetsProviderID = value;
            }
        }

        private int _DataProviderID;
        public int DataProviderID
        {
            get
            {
                return _DataProviderID;
            }
            set
            {
                _DataProviderID = value;
            }
        }

        public DbServerType SetsServerType { get; set; }
        public DbServerType DataServerType { get; set; }

        /// <summary>
        /// A provider ID below 1 counts as internal, e.g. 0 gives true and 1 gives false.
        /// </summary>
        public bool IsInternalSetsProviderID { get { return this.SetsProviderID < 1; } }
        public bool IsInternalDataProviderID { get { return this.DataProviderID < 1; } }

        public OcSystemSettings()
        {
            
        }

        /// <summary>
        /// Only this constructor sets SystemRoot, which Save writes to, so Save needs an instance
        /// built here.
        /// </summary>
        public OcSystemSettings( SystemRootHlp systemRoot )
        {
            SystemRoot = systemRoot;
            Load( OcSystemSettingsPersist.FromItem( systemRoot ) );
        }

        public void Load( OcSystemSettingsPersist settings )
        {
            SetsProviderID = settings.SetsProviderID;
            DataProviderID = settings.DataProviderID;
            SetsServerType = settings.SetsServerType;
            DataServerType = settings.DataServerType;
        }

        public void Save()
        {
            new OcSystemSettingsPersist( this ).SaveToItem( SystemRoot );
        }
    }
}
