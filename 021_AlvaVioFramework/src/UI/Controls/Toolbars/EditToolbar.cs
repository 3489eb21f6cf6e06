/*
 * Overriding the default style key makes the theme style keyed to EditToolbar supply this
 * control's whole template.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Toolbars
{
	public class EditToolbar : Control
	{
		static EditToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(EditToolbar), new FrameworkPropertyMetadata(typeof(EditToolbar)));
		}
	}
}
