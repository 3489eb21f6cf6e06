/*
 * A CommonTreeItem subtype that only registers its own default style key, so a theme can give
 * these nodes a separate template.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Threading;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Library.Extensions;

namespace AlvaVio.Framework.UI.Controls
{
	public class ObjectTreeItem : CommonTreeItem
	{
		static ObjectTreeItem()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ObjectTreeItem), new FrameworkPropertyMetadata(typeof(ObjectTreeItem)));
		}
		public ObjectTreeItem() : base()
		{
		}
	}
}
