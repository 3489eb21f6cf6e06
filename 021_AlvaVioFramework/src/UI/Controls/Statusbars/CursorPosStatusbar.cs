/*
 * Member-less WPF control; its template comes entirely from the default theme style keyed to
 * CursorPosStatusbar.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.UI.Controls.Statusbars
{
	public class CursorPosStatusbar : Control
	{
		static CursorPosStatusbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(CursorPosStatusbar), new FrameworkPropertyMetadata(typeof(CursorPosStatusbar)));
		}

	}
}
