// Stand-in for Stimulsoft's property attributes and enum converter (Stimulsoft.Base.Localization), not
// served: the category and order of a property in the designer's grid, and enum values shown by name.
using System;
using System.ComponentModel;

namespace Stimulsoft.Base.Localization
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Event)]
    public sealed class StiCategoryAttribute : CategoryAttribute
    {
        public StiCategoryAttribute(string category)
            : base(category)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class StiOrderAttribute : Attribute
    {
        public StiOrderAttribute(int position)
        {
            Position = position;
        }

        public int Position { get; }
    }

    public class StiEnumConverter : EnumConverter
    {
        public StiEnumConverter(Type type)
            : base(type)
        {
        }
    }
}
