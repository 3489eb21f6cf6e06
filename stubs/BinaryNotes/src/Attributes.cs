// Stand-in for BinaryNotes' org.bn.attributes.ASN1PreparedElement and ASN1Choice (library not served by NuGet).
using System;

namespace org.bn.attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class ASN1PreparedElement : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ASN1Choice : Attribute
    {
        public string Name { get; set; }
    }
}
