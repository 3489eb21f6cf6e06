/*
 * Border that hands its child to a VisualInstance. Whenever its visual children change, it sets
 * the child's DataContext to the VisualInstance property and has that instance's VisualCreator
 * take the child as its visual element. Setting the property alone does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.UI.Controls
{
    public class SetVisualInstanceBorder : Border
    {
        public VisualInstance VisualInstance
        {
            get { return (VisualInstance)GetValue(VisualInstanceProperty); }
            set { SetValue(VisualInstanceProperty, value); }
        }

        public static readonly DependencyProperty VisualInstanceProperty =
        DependencyProperty.Register("VisualInstance", typeof(VisualInstance), typeof(SetVisualInstanceBorder),
        new UIPropertyMetadata(VisualInstanceChanged));

        /// <summary>
        /// The callback only casts; all the wiring happens when the child changes.
        /// </summary>
        private static void VisualInstanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var border = d as SetVisualInstanceBorder;

        }

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            // This needs the child to be a FrameworkElement and VisualInstance to be set by the
            // time a child is added or removed.
            FrameworkElement cont = Child as FrameworkElement;
            cont.DataContext = VisualInstance;
            VisualInstance.VisualCreator.SetVisualElement(cont);
        }

        /// <summary>
        /// The override leaves the base OnApplyTemplate uncalled.
        /// </summary>
        public override void OnApplyTemplate()
        {
        }
    }
}
