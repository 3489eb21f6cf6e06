using System;

namespace AlvaVio.Library.Attributes
{
    /// <summary>
    /// Границы ширины столбца таблицы для свойства.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class WidthAttribute : Attribute
    {
        public WidthAttribute(double minWidth, double maxWidth)
        {
            MinWidth = minWidth;
            MaxWidth = maxWidth;
        }

        public double MinWidth { get; private set; }

        public double MaxWidth { get; private set; }
    }
}
