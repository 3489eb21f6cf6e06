/*
 * XML shape of a data block. Its variables appear as repeated "variables" elements with no wrapper
 * element, and each one maps to one VariablesExchangeFileDataBlockVariables.
 */
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace SelbeLia.Scheme.Services.CompileService.Import
{
    /// <remarks/>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileDataBlock
    {

        private VariablesExchangeFileDataBlockVariables[] variablesField;

        /// <remarks/>
        [XmlElement("variables")]
        public VariablesExchangeFileDataBlockVariables[] variables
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
}
