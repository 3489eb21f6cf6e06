/*
 * Describes one object from the XML configuration: its name, version, type and the SQL scripts
 * that create it. Scripts can be listed inline as Script elements or come from ScriptFile, which
 * Init loads after deserialisation. Init also stores the object's position, which is used to order
 * differences.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace SelbeLia.Archive.Common.ObjectManager
{
    public class ObjectInfo
    {
        private string _name;
        private string _version;
        private string[] _scripts;
        private string _scriptFile;
        private ObjectType _type;
        private int _index;

        [XmlAttribute]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [XmlAttribute]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        [XmlAttribute]
        public string ScriptFile
        {
            get { return _scriptFile; }
            set { _scriptFile = value; }
        }

        [XmlAttribute]
        public ObjectType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XmlElement("Script")]
        public string[] Scripts
        {
            get { return _scripts; }
            set { _scripts = value; }
        }

        [XmlIgnore]
        public int Index
        {
            // Set only by Init, so it stays 0 until the manager has initialised the entry.
            get { return _index; }
        }


        public void Init(Type typeForResource, int index, string externalDir)
        {
            _index = index;
            
            // Without a ScriptFile, the inline Script elements are kept as deserialised.
            if (string.IsNullOrEmpty(ScriptFile))
            {
                return;
            }

            // A script file next to the external configuration overrides the embedded resource of
            // the same name. Either source replaces any inline scripts.
            if (!string.IsNullOrEmpty(externalDir) && File.Exists(Path.Combine(externalDir, ScriptFile)))
            {
                using (StreamReader reader = new StreamReader(Path.Combine(externalDir, ScriptFile)))
                {
                    Scripts = Utils.ParseScript(reader.ReadToEnd()).ToArray();
                }
            }
            else
            {
                using (StreamReader reader = new StreamReader(typeForResource.Assembly.GetManifestResourceStream(typeForResource, ScriptFile)))
                {
                    Scripts = Utils.ParseScript(reader.ReadToEnd()).ToArray();
                }
            }
        }
    }
}
