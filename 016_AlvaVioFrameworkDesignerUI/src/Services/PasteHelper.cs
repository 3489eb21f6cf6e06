/*
 * Places pasted designer items and keeps the Z order of sibling items under a shared
 * UngroupedParent. CorrectPaste sends cell pastes to MoveByShift, which steps each item diagonally
 * until its position matches no existing one. It sends other pastes to PasteByMenuCoord, which
 * moves the whole group to the context-menu point or, without one, next to its old spot inside the
 * editor bounds; ArrangeAt then snaps each position and clamps it to zero or more. The Z-order
 * methods each change Z inside a transaction from the item's ActionManager and call
 * OptimizeZOrder, which renumbers siblings upward from 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Metadata;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Framework.Designer.UI.Properties;
using AlvaVio.Framework.UI.Helpers;

namespace AlvaVio.Framework.Designer.UI.Services
{
	public static class PasteHelper
	{
		/// <summary>
		/// Offset added to both X and Y on each collision step, and also the extra diagonal shift
		/// MoveByShift adds after each full row of originalCount items.
		/// </summary>
		private const int AutoMoveStep = 10;

		/// <summary>
		/// Получить координаты по существующим элементам
		/// </summary>
		/// <param name="existElements">Все существующие элементы</param>
		/// <returns>Координаты</returns>
		public static List<Point> GetPointsFromElements(List<ItemInstance> existElements)
		{
			// The list is new on each call, so MoveByShift can append pasted positions to it
			// without touching the input; positions keep the order of existElements.
			var existPoints = new List<Point>();
			foreach (ItemInstance item in existElements)
			{
				double x = SizeHelper.GetPropValue<double>(item, "Designer.Layout.X");
				double y = SizeHelper.GetPropValue<double>(item, "Designer.Layout.Y");
				existPoints.Add(new Point(x, y));
			}
			return existPoints;
		}

		/// <summary>
		/// пытаемся сместить на пикселей информацию, если они не уместились на макет
		/// </summary>
		private static void MoveByShift(List<ItemInstance> it,
			int originalCount,
			int pastedCount,
			List<ItemInstance> existElements,
			ClipboardActionType actionType)
		{
			var existPoints = GetPointsFromElements(existElements);
			List<ItemInstance> elList = it;
			int step = AutoMoveStep;
			// The offsets start at one step and are not reset between items, so each item starts
			// its search from where the previous one ended.
			int addx = step;
			int addy = step;
			int autostep = step;
			// originalCount must be non-zero, since index % onLine throws DivideByZeroException
			// for 0.
			int onLine = originalCount;
			int index = 1;
			foreach (ItemInstance item in elList)
			{
				double x = SizeHelper.GetPropValue<double>(item, "Designer.Layout.X");
				double y = SizeHelper.GetPropValue<double>(item, "Designer.Layout.Y");
				CalcMoveAdd(item, ref addx, ref addy, existPoints, actionType, step, x, y);
				// The new position is recorded before the next item is checked, so later items in
				// the same paste avoid it. Example with step 10, originalCount 2 and three items
				// at (0,0) on an empty layout: the first lands at (10,10), the second collides
				// there and lands at (20,20), then the row shift raises the offset to 30 and the
				// third lands at (30,30).
				existPoints.Add(new Point(addx + x, addy + y));
				item.SetProperty("Designer.Layout.X", (double)(addx + x));
				item.SetProperty("Designer.Layout.Y", (double)(addy + y));
				if (index % onLine == 0)
				{
					addx += autostep;
					addy += autostep;
				}

				index++;
			}
			// Pasted items end above all siblings, stacked in list order.
			BringToFrontInternal(elList, "Designer.Layout.Z");
		}

		/// <summary>
		/// Pushes addx and addy up by step together until (x + addx, y + addy) equals none of the
		/// points, rescanning from the list start after each hit. For any action other than
		/// PasteCellsAtMouseCoords it then adds the truncated x and y, so the outputs become
		/// absolute positions instead of offsets.
		/// </summary>
		private static void CalcMoveAdd(ItemInstance item,
			ref int addx,
			ref int addy,
			List<Point> existElements,
			ClipboardActionType actionType,
			int step,
			double x,
			double y)
		{
			bool failed;
			do
			{
				failed = false;
				int trys = 0;
				foreach (Point tp in existElements)
				{
					// Comparison is exact on doubles, so a point off by a fraction does not count
					// as taken.
					if (tp.X == addx + x && tp.Y == addy + y)
					{
						addx = addx + step;
						addy = addy + step;
						trys++;
						if (trys < 100)
						{
							failed = true;
							break;
						}
					}
				}
			}
			while (failed);

			if (actionType != ClipboardActionType.PasteCellsAtMouseCoords)
			{
				addx = addx + (int)x;
				addy = addy + (int)y;
			}
		}

		/// <summary>
		/// Корректировка вставляения
		/// </summary>
		public static void CorrectPaste(ArrangeService service,
			VisualInstance VisualInstance,
			List<ItemInstance> it,
			ClipboardActionType actionType,
			int originalCount,
			int pastedCount,
			List<ItemInstance> AllElements)
		{
			//пытаемся сместить на пикселей информацию, если они не уместились на макет
			if (actionType == ClipboardActionType.PasteCellsAtMouseCoords)
			{
				MoveByShift(it, originalCount, pastedCount, AllElements, actionType);
				return;
			}

			var atMenuCoord = (actionType == ClipboardActionType.PasteAtMouseCoords);
			if (!PasteByMenuCoord(service, VisualInstance, it, atMenuCoord, AllElements))
				//пытаемся сместить на пикселей информацию, если они не уместились на макет
				MoveByShift(it, originalCount, pastedCount, AllElements, actionType);
		}

		/// <summary>
		/// Вставляет список айтемов в точку вызова внутреннего меню
		/// </summary>
		public static bool PasteByMenuCoord(ArrangeService service,
			VisualInstance visInst,
			List<ItemInstance> it,
			bool calcRestriction,
			List<ItemInstance> AllElements)
		{
			// Uses the container child whose ItemInstance is this instance's ItemInstance, or
			// visInst itself when none matches, since the empty match yields a default pair whose
			// Value is null.
			var redirect = visInst.VisualContainer.Childs.FirstOrDefault(c => c.Value.ItemInstance != null && c.Value.ItemInstance == visInst.ItemInstance).Value ?? visInst;
			Point? coords = ArrangeService.GetContextMenuCoords(redirect, true);
			if (coords.HasValue)
			{
				// it must be non-empty, since Min and Max throw InvalidOperationException on an
				// empty sequence.
				var saveMin_x = it.Min(c => c.GetPropertyValue<double>("Designer.Layout.X"));
				var saveMin_y = it.Min(c => c.GetPropertyValue<double>("Designer.Layout.Y"));
				var saveMin_z = it.Min(c => c.GetPropertyValue<int>("Designer.Layout.Z"));

				var saveZ = it.Max(c => c.GetPropertyValue<int>("Designer.Layout.Z"));
				foreach (var el in it)
				{
					// Each item keeps its offset from the group's top-left corner, so that corner
					// lands on the menu point; the service's restriction is then added as a
					// correction.
					var newpos = new Point(coords.Value.X + el.GetPropertyValue<double>("Designer.Layout.X") - saveMin_x,
						coords.Value.Y + el.GetPropertyValue<double>("Designer.Layout.Y") - saveMin_y);
					bool cutedByRestriction;
					Point restriction = service.CalcMoveRestriction(0, 0, newpos.X, newpos.Y, new List<Point> { newpos }, el, null, true, out cutedByRestriction);
					newpos.X += restriction.X;
					newpos.Y += restriction.Y;

					// Z values keep the group's order above its own highest Z: Z 3 and 5 become 6
					// and 8.
					ArrangeAt(redirect, el, newpos, saveZ + 1 + el.GetPropertyValue<int>("Designer.Layout.Z") - saveMin_z);
				}
				return true;
			}

			var existBoundingAll = GetPointsFromElements(AllElements);
			double minX = it.Min(c => c.GetPropertyValue<double>("Designer.Layout.X"));
			double minY = it.Min(c => c.GetPropertyValue<double>("Designer.Layout.Y"));
			var z_min = it.Min(c => c.GetPropertyValue<int>("Designer.Layout.Z"));
			var z_max = it.Max(c => c.GetPropertyValue<int>("Designer.Layout.Z"));
			var minXelement = it.FirstOrDefault(c => c.GetPropertyValue<double>("Designer.Layout.X") == minX);
			var minYelement = it.FirstOrDefault(c => c.GetPropertyValue<double>("Designer.Layout.Y") == minY);
			var addedMinXdelta = 0;
			var addedMinYdelta = 0;
			// With zero start offsets and a non-cell action, this returns the collision offset
			// plus truncated minX and minY; only the X result is kept.
			CalcMoveAdd(minXelement, ref addedMinXdelta, ref addedMinYdelta, existBoundingAll, ClipboardActionType.PasteAtMouseCoords, AutoMoveStep, minX, minY);

			var addedMinYdelta1 = 0;
			// Removes the minY part again so the second search starts from the first collision
			// offset on Y.
			addedMinYdelta -= (int)minY;
			// Searches again from that Y offset with X restarting at 0, keeping only the Y result,
			// again including truncated minY. Example: minX 20, minY 30 with (20,30) taken: the
			// first search gives 30 and 40, Y is cut back to 10, (20,40) is free, so the deltas
			// are 30 and 40 and the group's corner lands at (30,40).
			CalcMoveAdd(minYelement, ref addedMinYdelta1, ref addedMinYdelta, existBoundingAll, ClipboardActionType.PasteAtMouseCoords, AutoMoveStep, minX, minY);
			for (int i = 0; i < it.Count; i++)
			{
				ItemInstance o = it[i];
				coords = new Point(o.GetPropertyValue<double>("Designer.Layout.X"), o.GetPropertyValue<double>("Designer.Layout.Y"));
				// Positions are made relative to the group's corner, and the deltas added below
				// then put that corner at the chosen free spot.
				Point newpos = new Point(coords.Value.X - minX, coords.Value.Y - minY);

				bool cutedByRestriction;
				Point restriction = service.CalcMoveRestriction(0, 0, newpos.X, newpos.Y, new List<Point> { newpos }, o, null, true, out cutedByRestriction);
				newpos.X += restriction.X;
				newpos.Y += restriction.Y;
				newpos.X += addedMinXdelta;
				newpos.Y += addedMinYdelta;

				double maxX = service.GetEditorWidth();
				double w = ArrangeService.GetActualWidth(o, false);
				// Keeps the right edge inside the editor width; an item wider than the editor gets
				// a negative X, which ArrangeAt clamps to 0.
				if (newpos.X + w > maxX)
					newpos.X = maxX - w;
				double h = ArrangeService.GetActualHeight(o, false);

				double maxY = service.GetEditorHeight();
				if (newpos.Y + h > maxY)
					newpos.Y = maxY - h;

				// The group's own Z offsets are kept above its old top; OptimizeZOrder is not called,
				// so values may stay sparse.
				ArrangeAt(redirect, o, newpos, z_max + 1 + o.GetPropertyValue<int>("Designer.Layout.Z") - z_min);
			}

			// Both paths return true.
			return true;
		}

		/// <summary>
		/// Позиционируем элемент
		/// </summary>
		public static void ArrangeAt(VisualInstance redirect,
			ItemInstance el,
			Point coord,
			int Z)
		{
			coord = new Point(coord.X, coord.Y);
			// Snapping runs before the clamp, so a clamped 0 is not snapped again.
			Point snapped = ArrangeService.SnapPosition(redirect, coord, false);
			if (snapped.X < 0)
				snapped.X = 0;
			if (snapped.Y < 0)
				snapped.Y = 0;
			el.SetProperty("Designer.Layout.X", (double)snapped.X);
			el.SetProperty("Designer.Layout.Y", (double)snapped.Y);
			el.SetProperty("Designer.Layout.Z", Z);
			el.SetProperty(DesignerProperties.IsArranged, true);
		}

		/// <summary>
		/// Отправить на передний план
		/// </summary>
		public static void BringToFront(ItemInstance item, string property)
		{
			// A null item, or one without an UngroupedParent, is left as is.
			if (item?.UngroupedParent == null)
			{
				return;
			}

			List<Tuple<ItemInstance, int>> origList = item.UngroupedParent.Childs.Select((c) => new Tuple<ItemInstance, int>(c, SizeHelper.GetPropValue<int>(c, property))).OrderBy(c => c.Item2).ToList();
			// The sorted list is used only for its maximum. Example: siblings at 0, 1, 2 with the
			// item at 0: the item gets 3, then renumbering gives it 2 and the others 0 and 1.
			int curZ = origList.Max(c => c.Item2);
			using (Transaction transaction = item.ActionManager.CreateTransaction(string.Format(Resources.ViewService_BringToFront_Переместить_на_передний_план__0_, item.DisplayName)))
			{
				item.SetProperty(property, curZ + 1);
				// Renumbering reads the Z values after the change, so item stays last in the
				// renumbering and ends on top.
				OptimizeZOrder(item, property);
				transaction.Commit();
			}
		}

		public static void BringToFrontInternal(List<ItemInstance> items, string property)
		{
			// Only the first item's parent is read, so only its siblings are renumbered.
			var item = items.FirstOrDefault();
			if (item?.UngroupedParent == null)
			{
				return;
			}

			List<Tuple<ItemInstance, int>> origList = item.UngroupedParent.Childs.Select((c) => new Tuple<ItemInstance, int>(c, SizeHelper.GetPropValue<int>(c, property))).OrderBy(c => c.Item2).ToList();
			// The tuples keep the old Z values, and when all Z are zero or more renumbering never
			// raises one, so curZ is at least the new top and the items receive curZ+1, curZ+2 and
			// so on in list order.
			OptimizeZOrder(item, property, origList);
			int curZ = origList.Max(c => c.Item2);
			using (Transaction transaction = item.ActionManager.CreateTransaction(string.Format(Resources.ViewService_BringToFront_Переместить_на_передний_план__0_, item.DisplayName)))
			{
				foreach (var it in items)
				{
					it.SetProperty(property, curZ + 1);
					curZ++;
				}

				transaction.Commit();
			}
		}

		/// <summary>
		/// Отправить на задний план
		/// </summary>
		public static void SendToBack(ItemInstance item, string property)
		{
			List<ItemInstance> items = item.UngroupedParent.Childs;
			int curZ = items.Min(c => SizeHelper.GetPropValue<int>(c, property));
			using (Transaction transaction = item.ActionManager.CreateTransaction(string.Format(Resources.ViewService_SendToBack_Переместить_на_задний_план__0_, item.DisplayName)))
			{
				// At minimum 0 every sibling, the item too, is raised by one so the item can take
				// 0 instead of -1.
				if (curZ == 0)
				{
					foreach (ItemInstance childItem in item.UngroupedParent.Childs)
					{
						childItem.SetProperty(property, SizeHelper.GetPropValue<double>(childItem, "Designer.Layout.Z") + 1);
					}

					curZ++;
				}

				// Example: siblings at 2, 3, 4 with the item at 4: the item gets 1, and
				// renumbering gives it 0 and the others 1 and 2.
				item.SetProperty(property, curZ - 1);
				OptimizeZOrder(item, property);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Выдвинуть на шаг выше по z
		/// </summary>
		public static void BringForward(ItemInstance item, string property)
		{
			List<ItemInstance> items = item.UngroupedParent.Childs;
			using (Transaction transaction = item.ActionManager.CreateTransaction(string.Format(Resources.ViewService_BringForward_Переместить_на_шаг_выше_по_Z__0_, item.DisplayName)))
			{
				// Renumbering first makes Z values consecutive, so the item just above has exactly
				// curz + 1.
				OptimizeZOrder(item, property);
				int curz = SizeHelper.GetPropValue<int>(item, property);
				ItemInstance nextItem = items.FirstOrDefault(c => SizeHelper.GetPropValue<int>(c, property) == curz + 1);
				if (nextItem != null)
				{
					// The neighbor above swaps down into the item's slot; with no neighbor the
					// item is already top and the final renumbering returns it to its old value.
					nextItem.SetProperty(property, curz);
				}

				item.SetProperty(property, curz + 1);
				OptimizeZOrder(item, property);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Задвинуть на шаг ниже по z
		/// </summary>
		public static void SendBackward(ItemInstance item, string property)
		{
			List<ItemInstance> items = item.UngroupedParent.Childs;
			using (Transaction transaction = item.ActionManager.CreateTransaction(string.Format(Resources.ViewService_SendBackward_Переместить_на__шаг_ниже_по_Z__0_, item.DisplayName)))
			{
				OptimizeZOrder(item, property);
				int curz = SizeHelper.GetPropValue<int>(item, property);
				ItemInstance nextItem = items.FirstOrDefault(c => SizeHelper.GetPropValue<int>(c, property) == curz - 1);
				if (nextItem != null)
				{
					nextItem.SetProperty(property, curz);
				}

				// At the bottom (curz 0) this keeps the item at 0 instead of -1.
				if (curz < 1)
				{
					curz = 1;
				}

				item.SetProperty(property, curz - 1);
				OptimizeZOrder(item, property);
				transaction.Commit();
			}
		}

		/// <summary>
		/// Оптимизировать z-порядок
		/// </summary>
		public static void OptimizeZOrder(ItemInstance item, string property, List<Tuple<ItemInstance, int>> list = null)
		{
			List<ItemInstance> items = item.UngroupedParent.Childs;
			using (Transaction transaction = item.ActionManager.CreateTransaction(string.Format(Resources.ViewService_OptimizeZOrder_Оптимизация_Z_порядка___0_, ActionManager.GetElementsString(items))))
			{
				if (list == null)
				{
					// A supplied list is used as given, without re-sorting.
					list = items.Select(c => new Tuple<ItemInstance, int>(c, SizeHelper.GetPropValue<int>(c, property))).OrderBy(c => c.Item2).ToList();
				}

				int index = 0;
				int lastZ = -1;
				foreach (var tuple in list)
				{
					int val = tuple.Item2;
					// Equal consecutive Z values share one new number, so Z 2, 2, 5 become 0, 0,
					// 1; -1 values are not merged this way and each gets its own number.
					if (lastZ == val && val != -1)
					{
						index--;
					}

					// Only changed values are written.
					if (val != index)
					{
						tuple.Item1.SetProperty(property, index);
					}

					index++;
					lastZ = val;
				}

				transaction.Commit();
			}
		}
	}
}
