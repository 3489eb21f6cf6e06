/*
 * Toolbar control with no logic of its own; its default style, keyed to this type, supplies the
 * content.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Toolbars
{
	public class GroupToolbar : Control
	{
		static GroupToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(GroupToolbar), new FrameworkPropertyMetadata(typeof(GroupToolbar)));
		}
	}
}
