/*
 * Attached property for TreeViewItem that scrolls the item into view whenever the property becomes
 * true.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Editors.BasePaletteContainer
{
	public class TreeViewItemBehavior
	{
		public static readonly DependencyProperty BringIntoViewWhenSelectedProperty = DependencyProperty.RegisterAttached("BringIntoViewWhenSelected", typeof(bool), typeof(TreeViewItemBehavior), new UIPropertyMetadata(false, OnBringIntoViewWhenSelectedChanged));

		public static bool GetBringIntoViewWhenSelected(TreeViewItem treeViewItem)
		{
			return (bool)treeViewItem.GetValue(BringIntoViewWhenSelectedProperty);
		}

		public static void SetBringIntoViewWhenSelected(TreeViewItem treeViewItem, bool value)
		{
			treeViewItem.SetValue(BringIntoViewWhenSelectedProperty, value);
		}

		/// <summary>
		/// Acts only on TreeViewItem targets and a true new value. Setting false does nothing, and
		/// so does setting true again, because the callback fires only when the value changes.
		/// </summary>
		static void OnBringIntoViewWhenSelectedChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
		{
			var item = depObj as TreeViewItem;
			if (item == null)
				return;

			if (!(e.NewValue is bool))
				return;

			if ((bool)e.NewValue)
				item.BringIntoView();
		}
	}
}
