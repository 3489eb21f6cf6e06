/*
 * Only overrides the default style key, so the theme style for OperationProgressStatusbar supplies
 * its whole template.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Statusbars
{
	public class OperationProgressStatusbar : Control
	{
		static OperationProgressStatusbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(OperationProgressStatusbar), new FrameworkPropertyMetadata(typeof(OperationProgressStatusbar)));
		}
	}
}
