/*
 * Turns names into identifiers for generated ST code by replacing unsafe characters with
 * underscores, and builds item identifiers by appending the item Id so that items with the same
 * name stay distinct.
 */
using System.Text;

namespace SelbeLia.Scheme.Helper
{
    public static class STExtension
    {
        public static string ToST(this string str)
        {
            var builder = new StringBuilder(str.Length);
            foreach (var chr in str)
            {
                // char.IsLetterOrDigit accepts Unicode letters, and dots are kept, so "Pump 1-A"
                // becomes "Pump_1_A".
                if (char.IsLetterOrDigit(chr) || chr == '.')
                {
                    builder.Append(chr);
                }
                else
                {
                    builder.Append('_');
                }
            }

            return builder.ToString();
        }

        public static string ToSTWhiteSpace(this string str)
        {
            // Replaces only spaces and returns null for null input, while ToST would throw on
            // null.
            return str?.Replace(' ', '_');
        }

        public static string ToSTID(this AlvaVio.Framework.Core.DataModel.Instances.ItemInstance inst)
        {
            // Joins the sanitized display name, an underscore and the Id, so "Tank level" with Id
            // 42 gives "Tank_level_42".
            return inst.DisplayName.ToST() + "_" + inst.Id;
        }

        public static string ToSTUngroupedID(this AlvaVio.Framework.Core.DataModel.Instances.ItemInstance inst)
        {
            return inst.UngroupedName.ToST() + "_" + inst.Id;
        }
    }
}
