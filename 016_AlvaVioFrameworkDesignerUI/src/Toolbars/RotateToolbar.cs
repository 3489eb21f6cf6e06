/*
 * Toolbar control with no code beyond pointing its default style key at its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Toolbars
{
	public class RotateToolbar : Control
	{
		static RotateToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RotateToolbar), new FrameworkPropertyMetadata(typeof(RotateToolbar)));
		}
	}
}
