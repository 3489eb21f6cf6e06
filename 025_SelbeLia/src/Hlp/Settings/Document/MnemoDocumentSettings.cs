/*
 * Settings for a document type that are serialized to XML under a "Settings" root, with each field
 * stored as an attribute of that element.
 */
namespace SelbeLia.Hlp.Settings.Document
{
    using System.Xml.Serialization;
    using AlvaVio.Library;

    [XmlRoot("Settings")]
    public class MnemoDocumentSettings : DocumentSettings
    {
        #region Fields
        [XmlAttribute]
        public bool InsertAsMacroFB = false;
        /// <summary>
        /// No initializer is set, so it starts as Bottom, the first enum value (0), unless the XML
        /// supplies it.
        /// </summary>
        [XmlAttribute]
        public CallButtonType MacroFBCallButton;
        [XmlAttribute]
        public string MacroFBCallWindow;
        #endregion

        #region Methods
        public enum CallButtonType
        {
            Bottom,
            Top,
            Disable
        }
        #endregion
    }
}
