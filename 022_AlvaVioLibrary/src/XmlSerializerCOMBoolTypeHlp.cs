/*
 * Converts between bool values and XmlSerializerCOMBoolType, where T means true, F means false,
 * and Null stands for a null bool?.
 */
using System.Windows.Forms;
using System.Xml.Serialization;


namespace AlvaVio.Library
{
    public class XmlSerializerCOMBoolTypeHlp
    {
        public static bool ToBool(XmlSerializerCOMBoolType v) { return v == XmlSerializerCOMBoolType.T; }
        /// <summary>
        /// Null maps to null, and any member other than T maps to false.
        /// </summary>
        public static bool? ToNullBool(XmlSerializerCOMBoolType v) { return v == XmlSerializerCOMBoolType.Null ? (bool?)null : ToBool(v); }
        public static XmlSerializerCOMBoolType FromBool(bool v) { return v == false ? XmlSerializerCOMBoolType.F : XmlSerializerCOMBoolType.T; }
    }
}
