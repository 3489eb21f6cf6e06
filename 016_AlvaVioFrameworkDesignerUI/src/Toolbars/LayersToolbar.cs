/*
 * Lookless toolbar control; the default style registered for this type defines everything it
 * shows.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlvaVio.Framework.Designer.UI.Toolbars
{
	public class LayersToolbar : Control
	{
		static LayersToolbar()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(LayersToolbar), new FrameworkPropertyMetadata(typeof(LayersToolbar)));
		}
	}
}
