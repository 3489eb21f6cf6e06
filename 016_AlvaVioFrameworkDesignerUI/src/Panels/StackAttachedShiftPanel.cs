/*
 * Stacks children the way a StackPanel does, then lets each child move out of its stacked slot by
 * an offset tied to the middle of the panel. The offset is chosen with the attached
 * HorizontalAlign or VerticalAlign property and adjusted by HorizontalShift or VerticalShift.
 * MeasureOverride lets the base StackPanel measure the children, replays the stacking over their
 * desired sizes to find the largest offset on each axis, and grows the desired size by twice that
 * offset. ArrangeOverride repeats the same stacking and offsets against the final size and
 * arranges each child at its desired size. The two passes carry the same arithmetic, so a change
 * to one needs the same change in the other.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Panels
{
    public class StackAttachedShiftPanel : StackPanel
    {
        /// <summary>
        /// Greatest horizontal offset seen in the current measure pass. It is reset at the start of
        /// each pass and raised by Math.Max.
        /// </summary>
        private double maxx = 0;
        /// <summary>
        /// Vertical counterpart of maxx, reset and raised the same way.
        /// </summary>
        private double maxy = 0;

        #region Attached Properties

        /// <summary>
        /// Registered without metadata, so a child with nothing set reads 0 for the shifts and the
        /// enum's default for the alignments, and setting one does not by itself invalidate the
        /// panel's layout.
        /// </summary>
        public static readonly DependencyProperty HorizontalShiftProperty = DependencyProperty.RegisterAttached("HorizontalShift", typeof(double), typeof(StackAttachedShiftPanel));

        public static readonly DependencyProperty VerticalShiftProperty = DependencyProperty.RegisterAttached("VerticalShift", typeof(double), typeof(StackAttachedShiftPanel));

        public static readonly DependencyProperty HorizontalAlignProperty = DependencyProperty.RegisterAttached("HorizontalAlign", typeof(HorizontalAlign), typeof(StackAttachedShiftPanel));

        public static readonly DependencyProperty VerticalAlignProperty = DependencyProperty.RegisterAttached("VerticalAlign", typeof(VerticalAlign), typeof(StackAttachedShiftPanel));

        public static double GetHorizontalShift(FrameworkElement element)
        {
            // Also reached for children that are not FrameworkElements, because callers pass
            // "element as FrameworkElement". Such children get no shift and None alignment.
            if (element == null)
            {
                return 0;
            }
            return (double)element.GetValue(HorizontalShiftProperty);
        }

        public static void SetHorizontalShift(FrameworkElement element, double value)
        {
            if (element == null)
            {
                return;
            }
            element.SetValue(HorizontalShiftProperty, value);
        }

        public static double GetVerticalShift(FrameworkElement element)
        {
            if (element == null)
            {
                return 0;
            }
            return (double)element.GetValue(VerticalShiftProperty);
        }

        public static void SetVerticalShift(FrameworkElement element, double value)
        {
            if (element == null)
            {
                return;
            }
            element.SetValue(VerticalShiftProperty, value);
        }

        public static HorizontalAlign GetHorizontalAlign(FrameworkElement element)
        {
            if (element == null)
            {
                return HorizontalAlign.None;
            }
            return (HorizontalAlign)element.GetValue(HorizontalAlignProperty);
        }

        public static void SetHorizontalAlign(FrameworkElement element, HorizontalAlign value)
        {
            if (element == null)
            {
                return;
            }
            element.SetValue(HorizontalAlignProperty, value);
        }

        public static VerticalAlign GetVerticalAlign(FrameworkElement element)
        {
            if (element == null)
            {
                return VerticalAlign.None;
            }
            return (VerticalAlign)element.GetValue(VerticalAlignProperty);
        }

        public static void SetVerticalAlign(FrameworkElement element, VerticalAlign value)
        {
            if (element == null)
            {
                return;
            }
            element.SetValue(VerticalAlignProperty, value);
        }

        #endregion Attached Properties

        protected override Size MeasureOverride(Size constraint)
        {
            // The base StackPanel measures every child, which sets DesiredSize for the loop below,
            // and returns the plain stacked size.
            var size = base.MeasureOverride(constraint);

            // From here the centres come from the stacked content size, not the available space;
            // for a vertical stack of a 100x20 and a 60x30 child that is 100x50, so the horizontal
            // centre is 50.
            constraint = size;

            // Reset each pass so offsets from an earlier layout do not keep the panel large;
            // starting at 0 also means offsets that fall left of or above the slot never add size.
            maxx = 0;
            maxy = 0;

            var uiElementCollection = Children;

            bool isHorizontal = Orientation == Orientation.Horizontal;

            Rect childRect = new Rect(constraint);
            double max = 0.0;

            for (int i = 0, count = uiElementCollection.Count; i < count; i++)
            {
                UIElement element = uiElementCollection[i];
                if (element != null)
                {
                    /* Distance between items depends on orientation
                     * Horizontal - Height is whole viewport, Width = next add);
                     * Vertical - Width is whole viewport, Height - next add */

                    #region Position

                    if (isHorizontal)
                    {
                        // Each slot starts where the previous child's extent ended; max holds that
                        // previous extent and is 0 for the first child, so in the example the
                        // second child's slot starts at Y 20.
                        childRect.X += max;
                        max = element.DesiredSize.Width;
                        childRect.Width = max;
                        childRect.Height = element.DesiredSize.Height;
                    }
                    else
                    {
                        childRect.Y += max;
                        max = element.DesiredSize.Height;
                        childRect.Height = max;
                        childRect.Width = element.DesiredSize.Width;
                    }

                    #endregion Position

                    Rect elementPosition = new Rect(childRect.X, childRect.Y, childRect.Width, childRect.Height);

                    #region HorizontalAlignement

                    // None, here and below, matches no case, so the child keeps its stacked position
                    // and its shift is ignored.
                    var horizontalAlign = StackAttachedShiftPanel.GetHorizontalAlign(element as FrameworkElement);

                    double horizontalShift = StackAttachedShiftPanel.GetHorizontalShift(element as FrameworkElement);

                    switch (horizontalAlign)
                    {
                        case HorizontalAlign.CenterRight:
                            // CenterRight puts the child's left edge at the centre plus the shift,
                            // CenterLeft puts its right edge there, and Center puts its middle
                            // there. The offset is added to the slot's X, which is 0 in a vertical
                            // stack but grows along a horizontal one.
                            elementPosition.X += constraint.Width / 2 + horizontalShift;
                            maxx = Math.Max(maxx, constraint.Width / 2 + horizontalShift);
                            break;
                        case HorizontalAlign.CenterLeft:
                            elementPosition.X = elementPosition.X + (constraint.Width / 2 - element.DesiredSize.Width + horizontalShift);
                            maxx = Math.Max(maxx, (constraint.Width / 2 - element.DesiredSize.Width + horizontalShift));
                            break;
                        case HorizontalAlign.Center:
                            elementPosition.X = elementPosition.X + (constraint.Width / 2 - (element.DesiredSize.Width / 2) + horizontalShift);
                            // Example: the 60-wide child with Center and a shift of 10 gets 50 -
                            // 30 + 10 = 30, so maxx becomes 30.
                            maxx = Math.Max(maxx, (constraint.Width / 2 - (element.DesiredSize.Width / 2) + horizontalShift));
                            break;
                    };

                    #endregion HorizontalAlignement

                    #region VerticalAlign

                    var verticalAlign = StackAttachedShiftPanel.GetVerticalAlign(element as FrameworkElement);
                    double verticalShift = StackAttachedShiftPanel.GetVerticalShift(element as FrameworkElement);

                    switch (verticalAlign)
                    {
                        case VerticalAlign.CenterBottom:
                            // The same three cases on the vertical axis, using the stacked height
                            // and the child's desired height; CenterBottom puts the top edge at
                            // the centre and CenterTop the bottom edge.
                            elementPosition.Y += constraint.Height / 2 + verticalShift;
                            maxy = Math.Max(maxy, constraint.Height / 2 + verticalShift);
                            break;
                        case VerticalAlign.CenterTop:
                            elementPosition.Y = elementPosition.Y + (constraint.Height / 2 - element.DesiredSize.Height + verticalShift);
                            maxy = Math.Max(maxy, constraint.Height / 2 - element.DesiredSize.Height + verticalShift);
                            break;
                        case VerticalAlign.Center:
                            elementPosition.Y = elementPosition.Y + (constraint.Height / 2 - (element.DesiredSize.Height / 2) + verticalShift);
                            maxy = Math.Max(maxy, constraint.Height / 2 - (element.DesiredSize.Height / 2) + verticalShift);
                            break;
                    }

                    #endregion VerticalAlign
                }
            }

            // The largest offset is added on both sides of each axis; in the example the width
            // becomes 100 + 2 * 30 = 160 and the height stays 50.
            var size2 = new Size(size.Width + maxx * 2, size.Height + maxy * 2);

            return size2;
        }

        /// <summary>
        /// Repeats the slot and offset rules of MeasureOverride, but every centre comes from
        /// arrangeSize, which may differ from the stacked size MeasureOverride used; when the
        /// parent grants the 160 from the example, the centre is 80 rather than 50.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var uiElementCollection = this.Children;

            bool isHorizontal = Orientation == Orientation.Horizontal;

            // Slots start at 0,0 whatever the arrange size, so extra space moves only the aligned
            // children, not the stacked slots.
            Rect childRect = new Rect(arrangeSize);
            double max = 0.0;
            for (int i = 0, count = uiElementCollection.Count; i < count; i++)
            {
                UIElement element = uiElementCollection[i];
                if (element != null)
                {
                    #region Position

                    if (isHorizontal)
                    {
                        childRect.X += max;
                        max = element.DesiredSize.Width;
                        childRect.Width = max;
                        childRect.Height = element.DesiredSize.Height;
                    }
                    else
                    {
                        childRect.Y += max;
                        max = element.DesiredSize.Height;
                        childRect.Height = max;
                        childRect.Width = element.DesiredSize.Width;
                    }

                    #endregion Position

                    Rect elementPosition = new Rect(childRect.X, childRect.Y, childRect.Width, childRect.Height);

                    #region HorizontalAlignement

                    var horizontalAlign = StackAttachedShiftPanel.GetHorizontalAlign(element as FrameworkElement);
                    double horizontalShift = StackAttachedShiftPanel.GetHorizontalShift(element as FrameworkElement);

                    switch (horizontalAlign)
                    {
                        case HorizontalAlign.CenterRight:
                            elementPosition.X += arrangeSize.Width / 2 + horizontalShift;
                            break;
                        case HorizontalAlign.CenterLeft:
                            elementPosition.X = elementPosition.X + (arrangeSize.Width / 2 - element.DesiredSize.Width + horizontalShift);
                            break;
                        case HorizontalAlign.Center:
                            // With arrangeSize 160, the Center child from the example lands at X 0
                            // + (80 - 30 + 10) = 60.
                            elementPosition.X = elementPosition.X + (arrangeSize.Width / 2 - (element.DesiredSize.Width / 2) + horizontalShift);
                            break;
                    };

                    #endregion HorizontalAlignement

                    #region VerticalAlign

                    var verticalAlign = StackAttachedShiftPanel.GetVerticalAlign(element as FrameworkElement);
                    double verticalShift = StackAttachedShiftPanel.GetVerticalShift(element as FrameworkElement);

                    switch (verticalAlign)
                    {
                        case VerticalAlign.CenterBottom:
                            elementPosition.Y += arrangeSize.Height / 2 + verticalShift;
                            break;
                        case VerticalAlign.CenterTop:
                            elementPosition.Y = elementPosition.Y + (arrangeSize.Height / 2 - element.DesiredSize.Height + verticalShift);
                            break;
                        case VerticalAlign.Center:
                            elementPosition.Y = elementPosition.Y + (arrangeSize.Height / 2 - (element.DesiredSize.Height / 2) + verticalShift);
                            break;
                    }

                    #endregion VerticalAlign

                    // Every child is arranged at its desired size, so the shift moves it without
                    // resizing it, and a large shift can place it partly outside arrangeSize.
                    element.Arrange(elementPosition);
                }
            }

            // Reports the full granted size, not the stacked extent.
            return arrangeSize;
        }
    }
}
