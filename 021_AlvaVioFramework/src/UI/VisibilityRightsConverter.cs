/*
 * Decides whether an item instance is shown. Items of type SelbeLia.Object, Resources directly
 * under one, and items named Permissions or SecurityRoot are Visible. So are items whose
 * ItemType.Is matches ExecMnemoType or ViewUsage, and all others are Collapsed.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;


namespace AlvaVio.Framework.UI
{
    public class VisibilityRightsConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            ItemInstance iInstance = value as ItemInstance;
            if (iInstance == null)
                return Binding.DoNothing;

            // This is an exact type-name match, not a check through Is.
            if (iInstance.ItemType.TypeName == "SelbeLia.Object")
                return Visibility.Visible;

            // Resources is shown only directly under a SelbeLia.Object. An item without a
            // parent skips this check through the null-conditional.
            if (iInstance.Parent?.ItemType.TypeName == "SelbeLia.Object" && iInstance.RefName == "Resources")
                return Visibility.Visible;
            // Permissions and SecurityRoot pass by reference name alone, whatever their type or
            // parent.
            if (iInstance.RefName == "Permissions")
                return Visibility.Visible;

            if (iInstance.RefName == "SecurityRoot")
                return Visibility.Visible;


            // Both types are looked up through TypesManager on every call and tested with Is
            // rather than the name comparison used above.
            Core.DataModel.Types.ItemType type = TypesManager.Instance.GetItemType("SelbeLia.View.ExecMnemoType");
            if (iInstance.ItemType.Is(type))
                return Visibility.Visible;

            Core.DataModel.Types.ItemType type2 = TypesManager.Instance.GetItemType("SelbeLia.View.ViewUsage");
            if (iInstance.ItemType.Is(type2))
                return Visibility.Visible;

            // Any item not matched above is hidden.
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
