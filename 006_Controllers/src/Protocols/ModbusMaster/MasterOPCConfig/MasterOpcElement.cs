/*
 * Maps an XML tree of Element nodes under a Root element, where each node carries name/value
 * Property attributes, and exposes the tree through ITreeViewElement. The string indexer returns
 * the value of the first property with the given name. Name, ModbusParamType and ValueType all
 * read through it: MasterOpc.Kind becomes a Modbus memory area, and ValueTypeName together with
 * DataSize becomes a .NET type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AlvaVio.Library;

namespace Controllers.Protocols.ModbusMaster.MasterOPCConfig
{
    [XmlRoot("Root")]
    public class Element : ITreeViewElement
    {
        [XmlElement("Element")]
        public List<Element> Elements;
        [XmlElement("Property")]
        public List<Property> Properties;

        public string Name
        {
            get { return this["MasterOpc.NameInTree"]; }
        }

        public object GetKey()
        {
            // The element itself is the key, so keys compare by reference.
            return this;
        }

        List<ITreeViewElement> ITreeViewElement.Childs
        {
            get
            {
                // With no child elements, the result is a new empty list; otherwise each child is
                // upcast into a new list.
                if (Elements == null)
                    return new List<ITreeViewElement>();
                else
                    return Elements.ConvertAll<ITreeViewElement>(new Converter<Element, ITreeViewElement>(input => input));
            }
        }

        public string this[string name]
        {
            get
            {
                return Properties.Find(property => property.name == name).value;
            }
        }

        /// <summary>
        /// Тип параметра в памяти контроллера
        /// </summary>
        public ModbusParamType ModbusParamType
        {
            get
            {
                // A kind text not listed below falls back to the same value as HoldingRegister.
                switch (this["MasterOpc.Kind"])
                {
                    case "HoldingRegister":
                        return ModbusParamType.РегистрХранения;
                    case "InputRegister":
                        return ModbusParamType.ВходнойРегистр;
                    case "InputStatus":
                        return ModbusParamType.ДискретныйВход;
                    case "CoilStatus":
                        return ModbusParamType.ЛогическаяЯчейка;
                    default:
                        return ModbusParamType.РегистрХранения;
                }
            }
        }

        /// <summary>
        /// Тип данных сгрузки
        /// </summary>
        public Type ValueType
        {
            get
            {
                string typeName = this["ValueTypeName"];
                switch (typeName)
                {
                    case "System.Boolean":
                        return typeof(bool);
                    // Int32 is narrowed by size: DataSize "2" gives ushort, and any other size
                    // gives uint. Double maps to float, so System.Double reads as typeof(float).
                    case "System.Int32":
                        if (this["DataSize"] == "2")
                            return typeof(ushort);
                        else
                            return typeof(uint);
                    case "System.Double":
                        return typeof(float);
                    default:
                        return TypeHlp.StringToType(typeName);
                }                
            }
        }
    }
    /// <summary>
    /// One name/value pair, read from the name and value attributes of a Property element.
    /// </summary>
    public class Property
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string value;
    }
}
