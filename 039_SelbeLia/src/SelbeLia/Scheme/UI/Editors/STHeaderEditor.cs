/*
 * A header variant of the ST designer that restyles itself by its own type. After the base
 * designer handles an item property change, it tells the nearest cached-form service that the ST
 * header changed. The service is found from the item behind the VisualInstance data context, and
 * the call is skipped when the data context, its item or the service is missing. The three focus
 * overrides only call the base class.
 */
using System.Windows;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.UI.Controls;

namespace SelbeLia.Scheme.UI.Editors
{
    public class STHeaderEditor : STDesigner
    {
        static STHeaderEditor()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(STHeaderEditor),
                new FrameworkPropertyMetadata(typeof(STHeaderEditor)));
        }
        protected override void ItemInstance_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            base.ItemInstance_ItemPropertyChanged(sender, e);

            var dataContext = DataContext as VisualInstance;
            var service = dataContext?.ItemInstance?.FindService<BaseCachedFormService>(true);
            if (service == null)
                return;
            service.STHeaderChanged();
        }
        protected override void OnLostFocus(RoutedEventArgs e)
        {
            base.OnLostFocus(e);           
        }

        protected override void OnPreviewLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewLostKeyboardFocus(e);
            
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
        }
    }
}
