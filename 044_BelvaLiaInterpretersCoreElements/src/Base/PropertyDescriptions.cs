/*
 * Property descriptions for each value kind. Every subclass fixes Type to one PropertyType member,
 * and the shared base stores the ST type name and hash. Dates, times, time-of-day values, numbers,
 * booleans and strings derive from SimplePropertyDescription. Arrays, objects and enums derive
 * from PropertyDescription directly and carry nested structure. Arrays can nest through
 * ArrayItemType and list their bounds in Dimensions.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Base
{
    public abstract class PropertyDescription : IPropertyDescription
    {
        public abstract PropertyType Type { get; }

        public string STType { get; set; }
        public uint TypeHash { get; set; }
    }

    public abstract class SimplePropertyDescription : PropertyDescription
    {
    }

    public class ArrayPropertyDescription : PropertyDescription
    {
        public override PropertyType Type
        {
            get { return PropertyType.Array; }
        }

        public IPropertyDescription ArrayItemType { get; set; }

        /// <summary>
        /// Created empty by the constructor and can be replaced through the setter.
        /// </summary>
        public IList<ArrayDimension> Dimensions { get; set; }

        public ArrayPropertyDescription()
        {
            this.Dimensions = new List<ArrayDimension>();
        }
    }

    public class DatePropertyDescription : SimplePropertyDescription
    {
        public override PropertyType Type
        {
            get { return PropertyType.Date; }
        }
    }

    public class TimePropertyDescription : SimplePropertyDescription
    {
        public override PropertyType Type
        {
            get { return PropertyType.Time; }
        }
    }

    public class TODPropertyDescription : SimplePropertyDescription
    {
        public override PropertyType Type
        {
            get { return PropertyType.Tod; }
        }
    }

    public class ObjectPropertyDescription : PropertyDescription
    {
        public ObjectPropertyDescription()
        {
            Properties = new Dictionary<string, string>();
        }

        /// <summary>
        /// Created once in the constructor and replaceable only inside the class, so callers fill
        /// the dictionary in place.
        /// </summary>
        public IDictionary<string, string> Properties { get; private set; }

        public override PropertyType Type
        {
            get { return PropertyType.Object; }
        }
    }

    public class EnumPropertyDescription : PropertyDescription
    {
        public override PropertyType Type
        {
            get { return PropertyType.Enum; }
        }

        /// <summary>
        /// Neither list is created by the class, so both stay null until they are assigned.
        /// </summary>
        public IList<string> Values { get; set; }
        public IList<string> DisplayValues { get; set; }
    }

    public class NumberPropertyDescription : SimplePropertyDescription
    {
        /// <summary>
        /// Min and Max both start at 0 until they are assigned.
        /// </summary>
        public double Min { get; set; }
        public double Max { get; set; }
        public bool IsInteger { get; set; }

        public override PropertyType Type
        {
            get { return PropertyType.Number; }
        }
    }

    public class BooleanPropertyDescription : SimplePropertyDescription
    {
        public override PropertyType Type
        {
            get { return PropertyType.Boolean; }
        }
    }

    public class StringPropertyDescription : SimplePropertyDescription
    {
        public override PropertyType Type
        {
            get { return PropertyType.String; }
        }
    }

    public class ArrayDimension
    {
        /// <summary>
        /// Bounds of one array dimension, both defaulting to 0.
        /// </summary>
        public int Start { get; set; }
        public int End { get; set; }
    }
}
