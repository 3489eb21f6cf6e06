/*
 * A CommonTreeItem subtype that only registers its own default style key, letting a theme style
 * these nodes apart from other CommonTreeItem types.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Threading;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Library.Extensions;

namespace AlvaVio.Framework.UI.Controls
{
	public class TaskRefTreeItem : CommonTreeItem
	{
		static TaskRefTreeItem()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(TaskRefTreeItem), new FrameworkPropertyMetadata(typeof(TaskRefTreeItem)));
		}
		public TaskRefTreeItem() : base()
		{
		}
	}
}
