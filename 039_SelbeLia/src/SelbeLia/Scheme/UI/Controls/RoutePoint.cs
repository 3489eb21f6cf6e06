/*
 * RoutePoint is a Control styled by its own type key that deletes its bound item on double-click
 * when that item is hovered, marking the event handled. Mouse-down is taken over by an empty
 * override, so the base handler never runs for it.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.UI.Helpers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SelbeLia.Scheme.UI.Controls
{
    public class RoutePoint : Control
    {
        static RoutePoint()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RoutePoint), new FrameworkPropertyMetadata(typeof(RoutePoint)));
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
        }

        protected override void OnPreviewMouseDoubleClick(MouseButtonEventArgs e)
        {
            var vi = this.DataContext as VisualInstance;
            if (vi != null)
            {
                // When the item isn't hovered the event stays unhandled and base isn't called;
                // base runs only when DataContext isn't a VisualInstance.
                if (vi.ItemInstance.IsHovered)
                {
                    vi.ItemInstance.ManagementService.Delete(false);
                    e.Handled = true;
                }
            }
            else
            {
                base.OnPreviewMouseDoubleClick(e);
            }
        }
    }
}
