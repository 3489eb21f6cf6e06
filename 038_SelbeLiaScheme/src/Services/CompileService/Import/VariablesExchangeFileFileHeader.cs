/*
 * XML-serialized file header whose company, product, dateTime, content and DTDVersion are all read
 * from attributes of one element. The first four stay plain strings, so dateTime is not parsed or
 * validated. DTDVersion is a byte, so XmlSerializer fails on any value that is not an integer from
 * 0 to 255. The properties only store and return their backing fields.
 */
namespace SelbeLia.Scheme.Services.CompileService.Import
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class VariablesExchangeFileFileHeader
    {

        private string companyField;

        private string productField;

        private string dateTimeField;

        private string contentField;

        /// <summary>
        /// When the DTDVersion attribute is missing, this field keeps the byte default of 0.
        /// </summary>
        private byte dTDVersionField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string company
        {
            get
            {
                return this.companyField;
            }
            set
            {
                this.companyField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string product
        {
            get
            {
                return this.productField;
            }
            set
            {
                this.productField = value;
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

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string content
        {
            get
            {
                return this.contentField;
            }
            set
            {
                this.contentField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte DTDVersion
        {
            get
            {
                return this.dTDVersionField;
            }
            set
            {
                this.dTDVersionField = value;
            }
        }
    }

}
