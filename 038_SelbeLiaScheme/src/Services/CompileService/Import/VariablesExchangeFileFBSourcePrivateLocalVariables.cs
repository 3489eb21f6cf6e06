/*
 * XML shape of a block's private local variables. They appear as repeated "variables" elements
 * with no wrapper, and each carries name and typeName attributes as plain strings plus any number
 * of "attribute" child elements typed as
 * VariablesExchangeFileFBSourceInOutParametersVariablesAttribute.
 */
namespace SelbeLia.Scheme.Services.CompileService.Import
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class VariablesExchangeFileFBSourcePrivateLocalVariables
    {

        private VariablesExchangeFileFBSourcePrivateLocalVariablesVariables[] variablesField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("variables")]
        public VariablesExchangeFileFBSourcePrivateLocalVariablesVariables[] variables
        {
            get
            {
                return this.variablesField;
            }
            set
            {
                this.variablesField = value;
            }
        }
    }

    /// <summary>
    /// Локальная переменная блока: имя и тип.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourcePrivateLocalVariablesVariables
    {
        /// <summary>
        /// The attribute entries keep the order they have in the file, and the array stays null
        /// when a variable has none.
        /// </summary>
        [XmlElement("attribute")]
        public VariablesExchangeFileFBSourceInOutParametersVariablesAttribute[] attribute;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string typeName;
    }
}
