/*
 * Lookless toolbar control whose appearance comes entirely from the default style keyed to its
 * type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Toolbars
{
	public class AlignToolbar : Control
	{
		static AlignToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AlignToolbar), new FrameworkPropertyMetadata(typeof(AlignToolbar)));
		}
	}
}
