using System;
using System.Xml;
using System.Xml.Serialization;

namespace PLCOpenXML
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class projectInstances
    {

        private projectInstancesConfiguration[] configurationsField;

        [System.Xml.Serialization.XmlArrayItemAttribute("configuration", IsNullable = false)]
        public projectInstancesConfiguration[] configurations
        {
            get
            {
                return configurationsField;
            }
            set
            {
                configurationsField = value;
            }
        }

    }
}
