/*
 * Text box that takes DragDropObject data by drag and drop and writes the dragged items' full
 * names into its text. Both preview handlers run the same chain of checks: the data format, an
 * enclosing WatchTable, that table's Source as a WatchCollection, its DataContext as a
 * VisualInstance, and a WatchService on that instance's project. Drag-over only signals the copy
 * effect, and drop appends each item's name in square brackets.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.UI;
using AlvaVio.Framework.UI.Controls;
using AlvaVio.Library.Property;
using SelbeLia.Controllers.RT.Services.ProjectManager;
using System;
using System.Windows;
using DragEventArgs = System.Windows.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventHandler = System.Windows.DragEventHandler;

namespace SelbeLia.Controllers.RT.UI.Common
{
	/// <summary>
	/// Поле ввода, принимающее данные по Drag&amp;Drop
	/// </summary>
	public class WatchExpressionApplyBox : ApplyTextBox
	{
		#region Конструкторы
		/// <summary>
		/// Инициализирует новый экземпляр класса <see cref="WatchExpressionApplyBox"/>
		/// </summary>
		public WatchExpressionApplyBox()
		{
			this.AllowDrop = true;
			// Tunneling preview events reach these handlers before the text box's own bubbling
			// drag handling.
			this.PreviewDragOver += new DragEventHandler(WatchExpressionApplyBox_DragOver);
			this.PreviewDrop += new DragEventHandler(WatchExpressionApplyBox_Drop);
		}
		#endregion

		#region Методы

		private void WatchExpressionApplyBox_DragOver(Object sender, DragEventArgs e)
		{
			// Проверяем, можем ли обработать перетаскиваемые данные
			if (!e.Data.GetDataPresent(typeof(DragDropObject)))
			{
				// Leaving the event unhandled keeps the default effect, so other handlers decide.
				return;
			}

			var watchTable = VisualHelper.FindAncestor<Scheme.UI.Tables.WatchTable>(this);
			if (watchTable == null)
				return;

			var watchCollection = watchTable.Source as WatchCollection;
			if (watchCollection == null)
				return;

			var visualInstance = watchTable.DataContext as VisualInstance;
			if (visualInstance == null)
				return;

			var watchService = visualInstance.ProjectInstance.GetService<WatchService>();
			if (watchService == null)
				return;

			e.Effects = DragDropEffects.Copy;
			// Marking it handled stops the text box's own drag handling from replacing the Copy
			// effect.
			e.Handled = true;
		}

		private void WatchExpressionApplyBox_Drop(Object sender, DragEventArgs e)
		{
			// Проверяем, можем ли обработать перетаскиваемые данные
			if (!e.Data.GetDataPresent(typeof(DragDropObject)))
			{
				return;
			}
			var watchTable = VisualHelper.FindAncestor<Scheme.UI.Tables.WatchTable>(this);
			if (watchTable == null)
				return;

			var watchCollection = watchTable.Source as WatchCollection;
			if (watchCollection == null)
				return;

			var visualInstance = watchTable.DataContext as VisualInstance;
			if (visualInstance == null)
				return;

			var watchService = visualInstance.ProjectInstance.GetService<WatchService>();
			if (watchService == null)
				return;

			DragDropObject dragDropObject = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;

			foreach (ItemInstance item in dragDropObject.Context)
			{
				// Names are appended, not replacing the text: "x" plus items named "P.A" and "P.B"
				// gives "x[P.A][P.B]".
				Text = Text + "[" + item.FullName + "]";
			}

			e.Handled = true;
		}
		#endregion
	}
}
