/*
 * Property-grid converter that shows alarm category ids as comma-separated category names, read
 * from the current project's system tree.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace SelbeLia.Common.TypeConverters
{
    public class CategoriesTypeConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            return CategoryToString(value);
        }

        /// <summary>
        /// Accepts a single int or an int[]; null and every other type give an empty string.
        /// Example: new int[] {3, 7} builds ", N3, N7", where N3 and N7 are the names of categories
        /// 3 and 7, and the trim below leaves "N3, N7".
        /// </summary>
        public static string CategoryToString(object value)
        {
            if (value == null) return "";
            int[] ar = null;
            if (value is int[]) ar = (int[])value;
            else if (value is int) ar = new int[] {(int)value};
            string phrase = "";
            if (ar != null)
            {
                for (int i=0;i<ar.Length;i++)
                {
                    phrase += ", " + IdToString(ar[i]);
                }
            }
            if (phrase.Length > 2) phrase = phrase.Substring(2);
            return phrase;
        }

        /// <summary>
        /// Any exception during the lookup, such as one caused by a missing project or category, is
        /// swallowed and gives an empty name.
        /// </summary>
        public static string IdToString(int ID)
        {
            try
            {
                return SelbeLia.Hlp.SelbeLiaHlp.Instance.CurrentProject.SystemTreeRootItem.GetCategory(ID).Name;
            }
            catch
            {
                return "";
            }

        }

        /// <summary>
        /// Unlike IdToString, failures here propagate to the caller.
        /// </summary>
        public static SelbeLia.Hlp.Events.IAlarmCategoryHlp IdToCategory(int ID)
        {
            return SelbeLia.Hlp.SelbeLiaHlp.Instance.CurrentProject.SystemTreeRootItem.GetCategory(ID);
        }
    }
}
