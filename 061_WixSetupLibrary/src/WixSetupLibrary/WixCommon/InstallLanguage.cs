/*
 * Keeps the installer language: a system default taken from the ANSI code page, a static
 * selection, and helpers that store and read it as one element in a settings XML file.
 * WriteLangToXml creates the file when it is missing, removes the first existing node of that name
 * and appends a fresh one under the root. ReadLangFromXml returns the first such element's text,
 * or null.
 */
using System.IO;
using System.Text;
using System.Xml;

namespace WixSetupLibrary.WixCommon
{
    public static class InstallLanguage
    {
        public enum Language
        {
            Russian,
            English,
            SomeEmptyValue
        }
        /// <summary>
        /// SomeEmptyValue marks that no language has been chosen yet.
        /// </summary>
        public static Language SelectedLanguage = Language.SomeEmptyValue;

        public static Language GetSystemLanguage()
        {
            // Code page 1251 is the Windows Cyrillic code page; any other code page gives English.
            if (Encoding.Default.WindowsCodePage == 1251)
            {
                return Language.Russian;
            }
            return Language.English;
        }

        public static void WriteLangToXml(string xmlFullName, string language, string nodeName = "CurrentLanguage")
        {
            if(!File.Exists(xmlFullName))
            {
                var xml = new XmlTextWriter(xmlFullName, null);
                xml.WriteStartDocument();

                xml.WriteStartElement("ProjectEditorSettings");
                xml.WriteStartElement(nodeName);
                // The seeded value is replaced below by the requested language.
                xml.WriteString("ru");
                xml.WriteEndElement();
                xml.WriteEndElement();
                xml.Close();
            }
 
            var xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(xmlFullName);
            
            var nodeList = xmlDoc.GetElementsByTagName(nodeName);
            
            // Only the first match is removed, so a file holding two such nodes ends with one old
            // node plus the new one.
            if (nodeList.Count > 0)
            {
                var node = nodeList[0];
                if (node.ParentNode != null)
                {
                    node.ParentNode.RemoveChild(node);
                }
     
                xmlDoc.Save(xmlFullName);
                xmlDoc.Load(xmlFullName);
            }
            var xmlElem = xmlDoc.CreateElement(nodeName);
            xmlElem.InnerText = language;
            // Without a root element the new node is not attached, and the file is saved without
            // it.
            if(xmlDoc.DocumentElement!=null)
            {
                xmlDoc.DocumentElement.AppendChild(xmlElem);
            }
            xmlDoc.Save(xmlFullName);
        }

        public static string ReadLangFromXml(string xmlFullName, string nodeName = "CurrentLanguage")
        {
            using( var textReader = new XmlTextReader(xmlFullName))
            {
                textReader.XmlResolver = null;
                while (textReader.Read())
                {

                    if (textReader.NodeType == XmlNodeType.Element && textReader.Name.Equals(nodeName))
                    {
                        return textReader.ReadElementContentAsString();
                    }
                }
            }

            return null;
        }

    }
}
