using AlvaVio.Framework.UI;
using System.Windows;
using System.Windows.Controls;

namespace SelbeLia.View.UI.Toolbars
{
	public class PreviewToolbar : Control
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PreviewToolbar" /> class.
		/// </summary>
		static PreviewToolbar ()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PreviewToolbar), new FrameworkPropertyMetadata(typeof(PreviewToolbar)));
		}
	}
}
