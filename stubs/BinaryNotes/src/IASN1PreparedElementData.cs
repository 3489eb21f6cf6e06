// Stand-in for BinaryNotes' org.bn.coders.IASN1PreparedElementData and ASN1PreparedElementData
// (library not served by NuGet): the prepared description of an ASN.1 element type.
using System;

namespace org.bn.coders
{
    public interface IASN1PreparedElementData
    {
    }

    public class ASN1PreparedElementData : IASN1PreparedElementData
    {
        private readonly Type objectClass;

        public ASN1PreparedElementData(Type objectClass)
        {
            this.objectClass = objectClass;
        }
    }
}
