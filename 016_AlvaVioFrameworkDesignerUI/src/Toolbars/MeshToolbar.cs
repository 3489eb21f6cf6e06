/*
 * Toolbar control without behavior of its own, rendered by the default style keyed to its type.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Toolbars
{
	public class MeshToolbar : Control
	{
		static MeshToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(MeshToolbar), new FrameworkPropertyMetadata(typeof(MeshToolbar)));
		}
	}
}
