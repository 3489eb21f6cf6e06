/*
 * Declares attributes that mark which properties appear as DataGrid columns and that carry their
 * alignment and width, with static readers that scan a PropertyDescriptor's attributes.
 * DataGridHlp reads them while building column styles.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace AlvaVio.Library.Types
{
    /// <summary>
    /// Показывать ли в датагриде
    /// </summary>
    public class ShowInDataGridAttribute : Attribute { }

    /// <summary>
    /// Выравнивание столбца
    /// </summary>
    public class ColumnHorizontalAlignmentAttribute : Attribute
    {
        /// <summary>
        /// Alignment stored by the constructor and returned by GetAllignment.
        /// </summary>
        public HorizontalAlignment Allignment;
        public ColumnHorizontalAlignmentAttribute(HorizontalAlignment allignment)
        {
            Allignment = allignment;
        }

        public static HorizontalAlignment GetAllignment(PropertyDescriptor propInfo)
        {
            ColumnHorizontalAlignmentAttribute attribute = null;
            // The first matching attribute wins; with none, the column aligns left.
            foreach (Attribute attr in propInfo.Attributes)
            {
                if (attr is ColumnHorizontalAlignmentAttribute)
                {
                    attribute = (ColumnHorizontalAlignmentAttribute)attr;
                    break;
                }
            }
            if (attribute == null)
                return HorizontalAlignment.Left;
            else
                return attribute.Allignment;
        }
    }

    /// <summary>
    /// Ширина колонки
    /// </summary>
    public class ColumnWidthAttribute : Attribute
    {
        public int Width;
        public ColumnWidthAttribute(int width)
        {
            Width = width;
        }

        public static int GetWidth(PropertyDescriptor propInfo)
        {
            ColumnWidthAttribute attribute = null;
            foreach (Attribute attr in propInfo.Attributes)
            {
                if (attr is ColumnWidthAttribute)
                {
                    attribute = (ColumnWidthAttribute)attr;
                    break;
                }
            }
            // -1 means no width was given; DataGridHlp treats any width not above zero as unset.
            return attribute == null ? -1 : attribute.Width;
        }
    }
}
