using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Serialization;
using SelbeLiaLib;

namespace Controllers.RT.ControllerFeatures
{
    /// <summary>
    /// Одна опция (feature)
    /// </summary>
    public class PersistFeature
    {
        /// <summary>
        /// Маска, используется в сериализаторе
        /// </summary>
        [XmlAttribute]
        public string Mask;

        /// <summary>
        /// Код, используется в сериализаторе
        /// </summary>
        [XmlAttribute]
        public string Code;

        /// <summary>
        /// Наименование, используется в сериализаторе
        /// </summary>
        [XmlAttribute]
        public string Name;

        /// <summary>
        /// Числовое значение маски
        /// </summary>
        [XmlIgnore]
        public uint IntMask
        {
            get
            {
                // The "0x" prefix is optional: "0x1F" and "1F" both give 31. Every "0x" is
                // removed, not just a leading one. UInt32.Parse with HexNumber rejects the prefix,
                // so it must go first. A null Mask throws here.
                var sMask = Mask.Replace("0x", "");
                return UInt32.Parse(sMask, NumberStyles.HexNumber);
            }
        }

        /// <summary>
        /// Нумератор для кода опции
        /// </summary>
        [XmlIgnore]
        public SelbeLiaLib.EProgramFeature EProgramFeature
        {
            get
            {
                // Code must be an enum member name or a numeric string; a value that fits neither
                // throws ArgumentException on each read. Parsing is case-sensitive.
                return (SelbeLiaLib.EProgramFeature)Enum.Parse(typeof(SelbeLiaLib.EProgramFeature), Code);
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// Параметр опции
    /// </summary>
    public class PersistFeatureParameter
        : PersistFeature
    {
        /// <summary>
        /// Параметр опции
        /// </summary>
        [XmlElement("ParameterValue")]
        public List<PersistParameterValue> Values;

        /// <summary>
        /// Not written to XML; it is derived from Code on every read.
        /// </summary>
        [XmlIgnore]
        public SelbeLiaLib.EFeatureParameter EFeatureParameter
        {
            get
            {
                // Code is read against EFeatureParameter, not EProgramFeature, so the same text
                // must name a member of this enum.
                var parameter = (SelbeLiaLib.EFeatureParameter)Enum.Parse(typeof(SelbeLiaLib.EFeatureParameter), Code);
                return parameter;
            }
        }
    }

    /// <summary>
    /// Параметр опции
    /// </summary>
    public class PersistParameterValue
    {
        /// <summary>
        /// Code and Value are bare numbers in XML, so a non-numeric attribute makes deserialization
        /// fail.
        /// </summary>
        [XmlAttribute]
        public uint Code;

        [XmlAttribute]
        public int Value;

        [XmlAttribute]
        public string Name;

        public override string ToString()
        {
            return Name;
        }
    }
}
