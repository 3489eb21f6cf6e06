/*
 * Member-less WPF control whose whole look comes from the theme style keyed to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Statusbars
{
	public class ControlThemeStatusbar : Control
	{
		static ControlThemeStatusbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ControlThemeStatusbar), new FrameworkPropertyMetadata(typeof(ControlThemeStatusbar)));
		}
	}
}
