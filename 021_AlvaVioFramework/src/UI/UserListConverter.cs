/*
 * Supplies the user list for an item. The first two bound values are the item and a user, and the
 * result is whatever RightsHelper.GetAllUsers returns. The target stays unchanged when fewer than
 * two values arrive, the user is missing, the helper returns null or anything throws.
 */
using System;
using System.Windows.Data;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Helpers;

namespace AlvaVio.Framework.UI
{
    public class UserListConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                if (values.Length < 2)
                {
                    return Binding.DoNothing;
                }
                // Only the user is checked for null; the item is passed to the helper as it is,
                // even if null.
                var instance = values[0] as ItemInstance;
                var user = values[1] as ItemInstance;
                if (user == null)
                {
                    return Binding.DoNothing;
                }
                var users = RightsHelper.GetAllUsers(instance, user);
                if (users == null)
                {
                    return Binding.DoNothing;
                }

                return users;
            }          
            catch (Exception)
            {
                return Binding.DoNothing;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Editing the list cannot flow back to the item and user, so ConvertBack throws.
            throw new NotImplementedException();
        }

        #endregion
    }
}
