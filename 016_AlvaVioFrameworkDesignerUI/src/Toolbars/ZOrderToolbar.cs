/*
 * Lookless toolbar control; its template comes from the default style registered under this type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Toolbars
{
	public class ZOrderToolbar : Control
	{
		static ZOrderToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ZOrderToolbar), new FrameworkPropertyMetadata(typeof(ZOrderToolbar)));
		}
	}
}
