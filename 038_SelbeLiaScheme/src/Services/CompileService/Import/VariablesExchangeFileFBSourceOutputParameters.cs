/*
 * XML shape of a block's output parameters. They appear as repeated "variables" elements with no
 * wrapper, and each carries name and typeName attributes plus any number of "attribute" child
 * elements typed as VariablesExchangeFileFBSourceInOutParametersVariablesAttribute.
 */
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace SelbeLia.Scheme.Services.CompileService.Import
{
    /// <remarks/>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceOutputParameters
    {
        private VariablesExchangeFileFBSourceOutputParametersVariables[] variablesField;

        /// <remarks/>
        [XmlElement("variables")]
        public VariablesExchangeFileFBSourceOutputParametersVariables[] variables
        {
            get
            {
                return variablesField;
            }

            set
            {
                variablesField = value;
            }
        }
    }

    /// <summary>
    /// Выход блока: имя и тип.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceOutputParametersVariables
    {
        /// <summary>
        /// When the output has no "attribute" elements, this array stays null.
        /// </summary>
        [XmlElement("attribute")]
        public VariablesExchangeFileFBSourceInOutParametersVariablesAttribute[] attribute;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string typeName;
    }
}
