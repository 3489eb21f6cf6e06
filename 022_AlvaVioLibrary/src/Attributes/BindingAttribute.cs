using System;
using System.Windows.Data;

namespace AlvaVio.Library.Attributes
{
    /// <summary>
    /// How a column of a DynamicListView binds to the property (one way by default).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindingAttribute : Attribute
    {
        public BindingAttribute(BindingMode mode)
        {
            Mode = mode;
        }

        public BindingMode Mode { get; private set; }
    }

    /// <summary>
    /// Alignment of the property's cell in a DynamicListView.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class AlignmentAttribute : Attribute
    {
        public AlignmentAttribute(System.Windows.VerticalAlignment vertical, System.Windows.HorizontalAlignment horizontal)
        {
            Vertical = vertical;
            Horizontal = horizontal;
        }

        public System.Windows.VerticalAlignment Vertical { get; private set; }

        public System.Windows.HorizontalAlignment Horizontal { get; private set; }
    }
}
