// Stand-in for Stimulsoft's serialization attributes (Stimulsoft.Base.Serializing), not served: marks the
// properties that StiReport.SaveToString writes; None keeps a property out, Class writes its value as a
// nested object.
using System;

namespace Stimulsoft.Base.Serializing
{
    public enum StiSerializationVisibility
    {
        None,
        Class,
        Reference,
        List
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class StiSerializableAttribute : Attribute
    {
        public StiSerializableAttribute()
            : this(StiSerializationVisibility.Reference)
        {
        }

        public StiSerializableAttribute(StiSerializationVisibility visibility)
        {
            Visibility = visibility;
        }

        public StiSerializationVisibility Visibility { get; }
    }
}
