// Stand-in for BinaryNotes' org.bn.CoderFactory (library not served by NuGet): only newPreparedElementData.
using System;
using org.bn.coders;

namespace org.bn
{
    public class CoderFactory
    {
        private static readonly CoderFactory instance = new CoderFactory();

        public static CoderFactory getInstance()
        {
            return instance;
        }

        public IASN1PreparedElementData newPreparedElementData(Type typeInfo)
        {
            return new ASN1PreparedElementData(typeInfo);
        }
    }
}
