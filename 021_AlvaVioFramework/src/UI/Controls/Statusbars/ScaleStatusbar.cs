/*
 * Member-less WPF control that takes its entire template from the theme style keyed to
 * ScaleStatusbar.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Statusbars
{
    public class ScaleStatusbar : Control
    {
		static ScaleStatusbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ScaleStatusbar), new FrameworkPropertyMetadata(typeof(ScaleStatusbar)));
		}
	}
}
