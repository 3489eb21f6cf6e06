/*
 * XML-serialisable form of a pin value type that stores only the full name of its system type as
 * element text.
 */
using System;
using System.Xml.Serialization;

namespace AlvaVio.Library.Types
{
    public class PinValueTypeDescriptor
    {
        [XmlText]
        public string TypeName;

        /// <summary>
        /// Needed by XmlSerializer to create the object before TypeName is filled.
        /// </summary>
        public PinValueTypeDescriptor()
        {

        }

        public PinValueTypeDescriptor(PinValueType type)
        {
            TypeName = type.SystemType.FullName;
        }

        public PinValueType CreateType()
        {
            // Type.GetType(name, true) throws if the name cannot be resolved; a name without an
            // assembly resolves only in the calling assembly or mscorlib.
            return PinValueType.CreateType(Type.GetType(TypeName, true));
        }
    }
}
