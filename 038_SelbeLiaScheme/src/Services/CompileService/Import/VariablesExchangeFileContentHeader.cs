/*
 * XML-serialized header of the content part of a variables exchange file. The comment is read from
 * a child element, while name, version and dateTime are read from attributes. All four stay plain
 * strings, so dateTime is not parsed or validated. The properties only store and return their
 * backing fields, and a missing element or attribute leaves its value null.
 */
namespace SelbeLia.Scheme.Services.CompileService.Import
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class VariablesExchangeFileContentHeader
    {

        private string commentField;

        private string nameField;

        private string versionField;

        private string dateTimeField;

        /// <remarks/>
        public string comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string dateTime
        {
            get
            {
                return this.dateTimeField;
            }
            set
            {
                this.dateTimeField = value;
            }
        }
    }
}
