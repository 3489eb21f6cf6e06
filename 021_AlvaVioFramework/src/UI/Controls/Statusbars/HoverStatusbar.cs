/*
 * WPF control with no members of its own, drawn entirely by the theme style keyed to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Statusbars
{
	public class HoverStatusbar : Control
	{
		static HoverStatusbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(HoverStatusbar), new FrameworkPropertyMetadata(typeof(HoverStatusbar)));
		}
	}
}
