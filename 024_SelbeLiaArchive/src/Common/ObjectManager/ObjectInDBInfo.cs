/*
 * Holds one object's name and version as read back from the database, with the version taken from
 * the Value column. Instances are built through New, and the class carries no logic.
 */
namespace SelbeLia.Archive.Common.ObjectManager
{
    public class ObjectInDBInfo
    {
        private string _name;
        private string _version;

        private ObjectInDBInfo() { }

        public static ObjectInDBInfo New(string name, string version)
        {
            ObjectInDBInfo result = new ObjectInDBInfo();
            result.Init(name, version);

            return result;
        }

        public void Init(string name, string version)
        {
            _name = name;
            _version = version;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }
    }
}
