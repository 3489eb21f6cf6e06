/*
 * Saves and loads a UserSettings object as an XML file with XmlSerializer. Saving serializes the
 * object into memory, parses that into an XmlDocument and writes it to the path. Loading parses
 * the file into an XmlDocument with no resolver and then deserializes its text. Null settings make
 * saving do nothing, and an empty file name makes loading return null; any other exception reaches
 * the caller.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace SoltaRio.Shared.CommonSettings.Common
{
    public class UserSettingsHelper
    {
        public static void SaveUserSettings(UserSettings userSettings, string fileName)
        {
            if (userSettings == null)
                return;

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                    
                XmlSerializer serializer = new XmlSerializer(userSettings.GetType());
                using(MemoryStream memStream = new MemoryStream())
                {
                    serializer.Serialize(memStream, userSettings);
                    // Rewinds the stream after serializing, so XmlDocument.Load reads from the
                    // start and not from the end.
                    memStream.Position=0;
                    xmlDocument.Load(memStream);
                    xmlDocument.Save(fileName);
                    memStream.Close();
                }
            }
            catch
            {
                throw;
            }
        }

        public static UserSettings ReadUserSettings(string fileName)
        {
            if (String.IsNullOrEmpty(fileName))
                return null;

            UserSettings userSettings = null;

            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                // With no resolver set, external resources such as DTDs are not fetched while the
                // file loads.
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(fileName);    

                using (StringReader sr=new StringReader(xmlDocument.OuterXml))
                {
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(UserSettings));
                    using(XmlReader xmlReader = new XmlTextReader(sr) { XmlResolver = null })
                    {
                        userSettings = (UserSettings)xmlSerializer.Deserialize(xmlReader);
                        xmlReader.Close();
                    }
                    sr.Close();

                    return userSettings;
                }
            }
            catch
            {
                throw;
            }
        }
    }
}
