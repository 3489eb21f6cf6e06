using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.View.UI.Toolbars
{
	public class ViewMouseModesToolbar : Control
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ViewMouseModesToolbar" /> class.
		/// </summary>
		static ViewMouseModesToolbar ()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ViewMouseModesToolbar), new FrameworkPropertyMetadata(typeof(ViewMouseModesToolbar)));
		}
	}
}
