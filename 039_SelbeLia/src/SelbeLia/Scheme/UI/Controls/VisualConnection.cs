/*
 * VisualConnection lets the user add route points to a connection by pressing on its path and
 * dragging, or by double-clicking. A left press on a Path arms _isDown; the next mouse move calls
 * AddPoint once, hovers the new point and holds mouse capture on this subtree until the point's
 * visual element loads, when capture passes to that element so the drag continues on the point.
 * Mouse up or leave clears both flags and drops any capture still held here.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Designer.UI.Services;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.UI.Services;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace SelbeLia.Scheme.UI.Controls
{
    public class VisualConnection : Control
    {
        /// <summary>
        /// _isDown is set by a press on a Path; added blocks further points until the button is
        /// released or the mouse leaves.
        /// </summary>
        private bool _isDown;
        private bool added;

        static VisualConnection()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VisualConnection), new FrameworkPropertyMetadata(typeof(VisualConnection)));
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Right-button presses never arm a drag, and base.OnMouseDown is called in neither
            // case.
            if (e.RightButton == MouseButtonState.Pressed)
            {
                return;
            }

            // Only presses whose original source is a Path arm the drag; presses on other parts of
            // the template are ignored.
            var path = e.OriginalSource as Path;
            if (path != null)
            {
                _isDown = true;
            }

        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            _isDown = false;
            added = false;
            // Capture is released only if this control still holds it; once el_Loaded has moved
            // capture to the point's element, that element keeps it.
            if (Mouse.Captured == this)
            {
                Mouse.Capture(null);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            _isDown = false;
            added = false;
            if (Mouse.Captured == this)
            {
                Mouse.Capture(null);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (added)
            {
                return;
            }
            if (_isDown)
            {
                var pi = AddPoint(e);
                if (pi != null)
                {
                    var vi = DataContext as VisualInstance;
                    if (vi != null)
                    {
                        // Finds the new point's VisualInstance from this connection's, hovers the
                        // point through the project's SelectionService, then captures in SubTree
                        // mode so moves stay routed here until the point's element has loaded.
                        var pointVisual = SelectionService.FindVisualInstancesForItemInstance(vi, pi, true);
                        var selServ = pointVisual.ProjectInstance.GetService<SelectionService>();
                        selServ.SetHover(new[] { pi });
                        var el = pointVisual.VisualCreator.VisualElement as FrameworkElement;
                        if (el != null)
                        {
                            Mouse.Capture(this, CaptureMode.SubTree);
                            el.Loaded += el_Loaded;
                        }
                    }
                }
                // Both flags are set even when no point was added, so each press makes at most one
                // attempt and a failed one isn't retried until the next press.
                added = true;
                _isDown = false;
            }
        }

        /// <summary>
        /// Moves capture to the newly loaded point element and unsubscribes, so the handler runs
        /// once and later reloads of that element don't recapture.
        /// </summary>
        void el_Loaded(object sender, RoutedEventArgs e)
        {
            var fe = sender as FrameworkElement;
            Mouse.Capture(fe);
            fe.CaptureMouse();
            fe.Loaded -= el_Loaded;
        }

        /// <summary>
        /// Adds a point under the same checks as AddPoint, but without hovering it or moving
        /// capture.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            var pi = AddPoint(e);
        }

        /// <summary>
        /// Returns the new route point, or null when DataContext isn't a VisualInstance, the item's
        /// SelbeLia.Program.BreakedConnection property is true, an ItemConnectionService exists but
        /// has no PathInfo or no points, or the item isn't hovered.
        /// </summary>
        private ItemInstance AddPoint(MouseEventArgs e)
        {
            ItemInstance point = null;
            var vi = this.DataContext as VisualInstance;
            if (vi != null)
            {
                var isJumpArc = vi.ItemInstance.GetPropertyValue<bool>("SelbeLia.Program.BreakedConnection");
                if (isJumpArc)
                {
                    return point;
                }
                var itemConnection = vi.ItemInstance.GetService<ItemConnectionService>();
                if (itemConnection != null)
                {
                    // A missing ItemConnectionService doesn't block the add; only one that is
                    // present with an empty path does.
                    if (itemConnection.PathInfo == null || itemConnection.PathInfo.Points.Count == 0)
                    {
                        return point;
                    }
                }
                if (vi.ItemInstance.IsHovered)
                {
                    // Walks up from the hit element to the nearest Canvas ancestor so the position
                    // is taken in that canvas's coordinates; if a non-FrameworkElement parent or
                    // the root is reached first, fe ends as null.
                    var fe = e.OriginalSource as FrameworkElement;
                    while (fe != null && !(fe is Canvas))
                    {
                        fe = VisualTreeHelper.GetParent(fe) as FrameworkElement;
                    }
                    var point1 = e.GetPosition(fe);
                    var visualConnectionService = vi.GetService<VisualConnectionService>();
                    if (visualConnectionService != null)
                    {
                        point = visualConnectionService.AddRoutePoint(point1);
                    }
                    // The event is marked handled for any hovered item, even when no
                    // VisualConnectionService was found and point stays null.
                    e.Handled = true;
                }
            }
            return point;
        }
    }
}
