namespace PLCOpenXML {
    using System.Xml;
    using System.Xml.Serialization;

    // Classes of the PLCopen TC6 XML schema (tc6_0201) that ImportPLCOpenService reads: the project, its types
    // (data types and POUs with their interface and ST body) and the global variables under addData. Only the
    // members the import calls; other elements of a file are skipped when it is read.

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    [XmlRoot(Namespace = "http://www.plcopen.org/xml/tc6_0201", IsNullable = false)]
    public class project {

        /// <remarks/>
        public projectTypes types;

        /// <remarks/>
        [XmlArrayItem("data", IsNullable = false)]
        public addDataData[] addData;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypes {

        /// <remarks/>
        [XmlArrayItem("dataType", IsNullable = false)]
        public projectTypesDataType[] dataTypes;

        /// <remarks/>
        [XmlArrayItem("pou", IsNullable = false)]
        public projectTypesPou[] pous;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypesDataType {

        /// <remarks/>
        public dataType baseType;

        /// <remarks/>
        [XmlAttribute]
        public string name;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypesPou {

        /// <remarks/>
        public projectTypesPouInterface @interface;

        /// <remarks/>
        [XmlElement("body")]
        public body[] body;

        /// <remarks/>
        [XmlAttribute]
        public string name;

        /// <remarks/>
        [XmlAttribute]
        public pouType pouType;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypesPouInterface {

        /// <remarks/>
        public dataType returnType;

        /// <remarks/>
        [XmlElement("localVars", typeof(projectTypesPouInterfaceLocalVars))]
        [XmlElement("inputVars", typeof(projectTypesPouInterfaceInputVars))]
        [XmlElement("outputVars", typeof(projectTypesPouInterfaceOutputVars))]
        [XmlElement("inOutVars", typeof(projectTypesPouInterfaceInOutVars))]
        public varList[] Items;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypesPouInterfaceLocalVars : varList {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypesPouInterfaceInputVars : varList {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypesPouInterfaceOutputVars : varList {
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectTypesPouInterfaceInOutVars : varList {
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class varList : varListPlain {
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class varListPlain {

        /// <remarks/>
        [XmlElement("variable")]
        public varListPlainVariable[] variable;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class varListPlainVariable {

        /// <remarks/>
        public dataType type;

        /// <remarks/>
        public XmlElement documentation;

        /// <remarks/>
        [XmlAttribute]
        public string name;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class body {

        /// <remarks/>
        [XmlElement("FBD", typeof(XmlElement))]
        [XmlElement("IL", typeof(XmlElement))]
        [XmlElement("LD", typeof(XmlElement))]
        [XmlElement("SFC", typeof(XmlElement))]
        [XmlElement("ST", typeof(XmlElement))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item;

        /// <remarks/>
        [XmlIgnore]
        public ItemChoiceType ItemElementName;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class dataType {

        /// <remarks/>
        [XmlElement("ANY", typeof(object))]
        [XmlElement("ANY_BIT", typeof(object))]
        [XmlElement("ANY_DATE", typeof(object))]
        [XmlElement("ANY_DERIVED", typeof(object))]
        [XmlElement("ANY_ELEMENTARY", typeof(object))]
        [XmlElement("ANY_INT", typeof(object))]
        [XmlElement("ANY_MAGNITUDE", typeof(object))]
        [XmlElement("ANY_NUM", typeof(object))]
        [XmlElement("ANY_REAL", typeof(object))]
        [XmlElement("ANY_STRING", typeof(object))]
        [XmlElement("BOOL", typeof(object))]
        [XmlElement("BYTE", typeof(object))]
        [XmlElement("DATE", typeof(object))]
        [XmlElement("DINT", typeof(object))]
        [XmlElement("DT", typeof(object))]
        [XmlElement("DWORD", typeof(object))]
        [XmlElement("INT", typeof(object))]
        [XmlElement("LINT", typeof(object))]
        [XmlElement("LREAL", typeof(object))]
        [XmlElement("LWORD", typeof(object))]
        [XmlElement("REAL", typeof(object))]
        [XmlElement("SINT", typeof(object))]
        [XmlElement("TIME", typeof(object))]
        [XmlElement("TOD", typeof(object))]
        [XmlElement("UDINT", typeof(object))]
        [XmlElement("UINT", typeof(object))]
        [XmlElement("ULINT", typeof(object))]
        [XmlElement("USINT", typeof(object))]
        [XmlElement("WORD", typeof(object))]
        [XmlElement("array", typeof(dataTypeArray))]
        [XmlElement("derived", typeof(dataTypeDerived))]
        [XmlElement("enum", typeof(dataTypeEnum))]
        [XmlElement("pointer", typeof(object))]
        [XmlElement("string", typeof(object))]
        [XmlElement("struct", typeof(varListPlain))]
        [XmlElement("subrangeSigned", typeof(object))]
        [XmlElement("subrangeUnsigned", typeof(object))]
        [XmlElement("wstring", typeof(object))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item;

        /// <remarks/>
        [XmlIgnore]
        public ItemChoiceType1 ItemElementName;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class dataTypeArray {

        /// <remarks/>
        [XmlElement("dimension")]
        public rangeSigned[] dimension;

        /// <remarks/>
        public dataType baseType;
    }

    /// <remarks/>
    [XmlType(Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class rangeSigned {

        /// <remarks/>
        [XmlAttribute]
        public string lower;

        /// <remarks/>
        [XmlAttribute]
        public string upper;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class dataTypeDerived {

        /// <remarks/>
        [XmlAttribute]
        public string name;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class dataTypeEnum {

        /// <remarks/>
        public dataTypeEnumValues values;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class dataTypeEnumValues {

        /// <remarks/>
        [XmlElement("value")]
        public dataTypeEnumValuesValue[] value;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class dataTypeEnumValuesValue {

        /// <remarks/>
        [XmlAttribute]
        public string name;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class addDataData {

        /// <remarks/>
        [XmlElement("globalVars", typeof(varList))]
        public varList[] Items;
    }

    /// <remarks/>
    [XmlType(AnonymousType = true, Namespace = "http://www.plcopen.org/xml/tc6_0201")]
    public class projectInstancesConfiguration {
    }
}
