/*
 * Subclass of VisualElement whose measure and arrange overrides only hand the call to the base
 * class, so its layout matches the base exactly.
 */
using AlvaVio.Framework.UI.Controls;
using System.Windows;


namespace SelbeLia.View.UI.Controls
{
    public class BVE : VisualElement
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            return base.MeasureOverride(availableSize);
        }
        protected override Size ArrangeOverride(Size finalSize)
        {
            return base.ArrangeOverride(finalSize);
        }
    }
}
