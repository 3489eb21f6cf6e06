/*
 * Stack panel that measures like StackPanel but arranges its own way. Along the stacking axis each
 * child gets exactly its desired length and is placed right after the previous one. Across that
 * axis each child gets at least the panel's full size.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using SelbeLia.Scheme.Common;
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.Scheme.UI.Controls
{
    public class TerminatorStackPanel : StackPanel
    {
        protected override Size MeasureOverride(Size constraint)
        {
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var internalChildren = this.Children;

            bool orientationHorizontal = Orientation == Orientation.Horizontal;

            Rect rc = new Rect(arrangeSize);

            // The offset grows before each child is placed. With horizontal widths 30 and 50, the
            // children land at X=0 (width 30) and X=30 (width 50). A null child is skipped without
            // moving the offset.
            double previousChildSize = 0;

            for (int i = 0, count = internalChildren.Count; i < count; ++i)
            {
                UIElement element = internalChildren[i];

                if (element != null)
                {
                    if (orientationHorizontal)
                    {
                        rc.X += previousChildSize;
                        previousChildSize = element.DesiredSize.Width;
                        rc.Width = previousChildSize;
                        rc.Height = Math.Max(arrangeSize.Height, element.DesiredSize.Height);
                    }
                    else
                    {
                        rc.Y += previousChildSize;
                        previousChildSize = element.DesiredSize.Height;
                        rc.Height = previousChildSize;
                        rc.Width = Math.Max(arrangeSize.Width, element.DesiredSize.Width);
                    }

                    element.Arrange(rc);
                }
            }

            // Reports the given size whatever the children occupy.
            return arrangeSize;
        }
    }
}
