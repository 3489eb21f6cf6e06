/*
 * Describes one scale through XML-serialized attributes and finds a scale by its identifier,
 * returning a shared placeholder instead of null when none matches.
 */
using System.Xml.Serialization;

namespace Controllers
{
    public class ModuleScale
    {
        [XmlAttribute]
        public int ScaleID = -1;
        [XmlAttribute]
        public string Name = null;
        [XmlAttribute]
        public float Lo;
        [XmlAttribute]
        public float Hi;
        [XmlAttribute]
        public string Units;
        [XmlAttribute]
        public string PinValueType = null;
        [XmlAttribute]
        public ModulePinType ModulePinType;

        /// <summary>
        /// Returns the first entry whose ScaleID equals the argument; a null array or no match
        /// gives ScaleNotDefined.
        /// </summary>
        public static ModuleScale FindScale(ModuleScale[] scales, int moduleScaleID)
        {
            if (scales == null) return ScaleNotDefined;
            foreach (ModuleScale ms in scales)
            {
                if (ms.ScaleID == moduleScaleID) return ms;
            }
            return ScaleNotDefined;
        }

        /// <summary>
        /// Placeholder with ScaleID -1 and a null Name, so its ToString yields null.
        /// </summary>
        public static ModuleScale ScaleNotDefined = new ModuleScale();

        public override string ToString()
        {
            return this.Name;
        }
    }
}
