/*
 * Deserializes a Config object from the embedded XML resource Config.xml on the first read of
 * Instance, then keeps returning that same object. SelbeLiaSession.Login reads Instance, so a
 * missing or malformed resource makes the login fail.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;

namespace BusinessLogic
{
    [XmlRoot]
    public class Config
    {
        public int MaxNumberOfSessions;

        [XmlIgnore]
        private static Config _config;

        private static Config Load()
        {
            using (Stream stream = Assembly.GetAssembly(typeof(SelbeLiaSession)).GetManifestResourceStream(typeof(Config), "Config.xml"))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Config));
                return (Config)serializer.Deserialize(stream);
            }
        }

        public static Config Instance
        {
            get
            {
                if (_config == null)
                    _config = Load();
                return _config;
            }
        }
    }
}
