/*
 * Lookless toolbar control whose visuals and commands come only from the default style keyed to
 * this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Toolbars
{
	public class MouseModesToolbar : Control
	{
		static MouseModesToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MouseModesToolbar), new FrameworkPropertyMetadata(typeof(MouseModesToolbar)));
		}
	}
}
