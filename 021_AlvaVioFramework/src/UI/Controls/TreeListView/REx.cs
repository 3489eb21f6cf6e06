/*
 * Member-less WPF control drawn entirely by the theme style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.TreeListView
{
	public class REx : Control
	{
		static REx()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(REx), new FrameworkPropertyMetadata(typeof(REx)));
		}
	}
}
