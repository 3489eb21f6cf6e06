/*
 * Turns a bound ItemInstance into a one-element array holding its parent, for use as a child
 * collection in a binding; converting back is not supported.
 */
namespace AlvaVio.Framework.UI.Controls
{
   using System;
   using System.Windows.Data;
   using AlvaVio.Framework.Core.DataModel.Instances;

   public class ContextChildNodeConverter : IValueConverter
   {
      #region IValueConverter methods

      public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         ItemInstance inst = value as ItemInstance;
         // Null is returned when the value is not an ItemInstance or has no parent.
         if (inst != null && inst.Parent != null)
         {
            return new[] { inst.Parent };
         }
         return null;
      }

      public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
      {
         throw new NotSupportedException();
      }
      #endregion
   }
}
