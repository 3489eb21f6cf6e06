/*
 * Turns a visual item into a category keyword such as "program", "fb", "window" or "group".
 * Convert unwraps the VisualInstance to its ItemInstance and asks ItemAppearanceService for the
 * item's control template, keeping only the out string. It then passes the item and that string to
 * GetVisualCategory. That method classifies by the item's own type first, then walks the item and
 * its parents, and falls back to "group".
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlvaVio.Framework.Core.Common;
using SelbeLia.Scheme.Common;
using SelbeLia.View.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Services.Visual.ItemAppearance;

namespace SelbeLia.View.UI
{
    public class VisualCategoryConverter : IValueConverter
    {
        public static string GetVisualCategory(ItemInstance val, string strres)
        {
            // Group items and items whose template name is "tree_folder" are "group" before any
            // parent is inspected.
            if (val.ItemType.Is(CommonItems.GroupItem))
            {
                return "group";
            }
            else
            {
                if (strres == "tree_folder")
                    return "group";
            }

            // Each instance is tested against every rule before the next instance is tried. An
            // instance earlier in ParentsListWithSelf therefore decides over later ones, and
            // within one instance the rule order shown here decides.
            ItemInstance[] instances = val.ParentsListWithSelf.ToArray();
            foreach (var instance in instances)
            {
                var type = instance.ItemType;
                if (type.Is(SchemeTypes.ProgramFBD) ||
                    type.Is(SchemeTypes.ProgramLD) ||
                    type.Is(SchemeTypes.ProgramST) ||
                    type.Is(SchemeTypes.ProgramSFC))
                {
                    return "program";
                }

                if (type.Is(SchemeTypes.FunctionBlockFBD) ||
                    type.Is(SchemeTypes.FunctionBlockLD) ||
                    type.Is(SchemeTypes.FunctionBlockST) ||
                    type.Is(SchemeTypes.FunctionBlockSFC))
                {
                    return "fb";
                }

                // Function blocks have already matched the "fb" rule above, so only the FBD, LD
                // and ST function types reach "function" here.
                if (type.Is(SchemeTypes.FunctionFBD) ||
                    type.Is(SchemeTypes.FunctionLD) ||
                    type.Is(SchemeTypes.FunctionST))
                {
                    return "function";
                }

                if (type.Is(ViewTypes.ExecMnemoType))
                {
                    return "window";
                }

                // Scripts and reports are recognised by exact TypeName string comparison, not by a
                // type check with Is.
                if (type.TypeName == "SelbeLia.Program.Script")
                {
                    return "script";
                }

                if (type.TypeName == "SelbeLia.Report")
                {
                    return "report";
                }

                // The roots are recognised by RefName, so any item under one of them that matched
                // no type rule takes the root's category.
                if (instance.RefName == "LibraryRoot")
                {
                    return "library";
                }

                if (instance.RefName == "SystemRoot")
                {
                    return "system";
                }

                if (instance.RefName == "ObjectRoot")
                {
                    return "object";
                }
            }


            // No instance in the chain matched any rule.
            return "group";
        }

        /// <summary>
        /// A non-VisualInstance value, or one without an ItemInstance, gives Binding.DoNothing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var val = value as VisualInstance;
            if (val == null)
                return Binding.DoNothing;

            var item = val.ItemInstance;
            if (item == null)
            {
                return Binding.DoNothing;
            }

            string strres;

            // Only the template name written to strres is used; the returned template itself is
            // discarded.
            ItemAppearanceService.GetItemControlTemplate<System.Windows.Controls.ControlTemplate>(item, out strres);
            return GetVisualCategory(item, strres);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
