/*
 * Maps the XML configuration onto properties: a Config root holding Object entries and four SQL
 * templates. New deserialises it from a string.
 */
using System;
using System.Xml.Serialization;

using AlvaVio.Library;

namespace SelbeLia.Archive.Common.ObjectManager
{
    [XmlRoot("Config")]
    public class ObjectsManagerConfig
    {
        private ObjectInfo[] _objects;
        
        private String _getInfoFromDBScript;
        private String _getAllInfoFromDBScript;
        private String _updateInfoInDBScript;
        private String _initDBScript;

        public static ObjectsManagerConfig New(string config)
        {
            return XmlSerializerCache.LoadFromString<ObjectsManagerConfig>(config);
        }

        [XmlElement("Object")]
        public ObjectInfo[] Objects
        {
            get { return _objects; }
            set { _objects = value; }
        }

        /// <summary>
        /// Template for looking up one object; {name} is replaced with the object name.
        /// </summary>
        public String GetInfoFromDBScript
        {
            get { return _getInfoFromDBScript; }
            set { _getInfoFromDBScript = value; }
        }

        public String GetAllInfoFromDBScript
        {
            get { return _getAllInfoFromDBScript; }
            set { _getAllInfoFromDBScript = value; }
        }

        /// <summary>
        /// Template for recording an object's version; {name} and {value} are replaced with its
        /// name and version.
        /// </summary>
        public String UpdateInfoInDBScript
        {
            get { return _updateInfoInDBScript; }
            set { _updateInfoInDBScript = value; }
        }

        /// <summary>
        /// The SQL Server manager runs this before every lookup and every script batch.
        /// </summary>
        public string InitDBScript
        {
            get { return _initDBScript; }
            set { _initDBScript = value; }
        }
    }
}
