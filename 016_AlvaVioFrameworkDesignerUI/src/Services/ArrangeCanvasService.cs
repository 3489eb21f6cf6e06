/*
 * Keeps the children of one canvas container from overlapping and places them when they are
 * dropped, pasted, added, moved, resized or rotated. Events from the drop target, the container,
 * the owning item and the project feed CheckValidArrange, which marks overlapping children
 * NotValid and records who overlaps whom in CurrentIntersection. Transforms run in order:
 * StartIntermediateTransform picks the container's children from the selection and dims them,
 * ProcessIntermediateTransform writes live sizes and positions, and EndIntermediateTransform or
 * EndTransformPreview restores opacity and ends the transaction. Coordinates are snapped through
 * the base ArrangeService, and negative results are clamped to zero before they are stored.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.DragDrop;
using DesignerProperties = AlvaVio.Framework.Designer.Common.DesignerProperties;

namespace AlvaVio.Framework.Designer.UI.Services
{
	/// <summary>
	/// Сервис обеспечивает размещение, валидацию и трансформацию элементов на канве.
	/// </summary>
	[DisplayName("Сервис размещения элементов на канве")]
	[Description("Управляет размещением, валидацией размещения и трансформацией элементов")]
	[ServiceDefinition(typeof(ArrangeCanvasServiceConfig))]
	public class ArrangeCanvasService : ArrangeService
	{
		#region Поля
		/// <summary>
		/// When false, both IsIntersect overloads return an empty list, so nothing is ever marked
		/// NotValid and CheckAndPull finds nothing to move.
		/// </summary>
		private bool IsIntersectControlEnabled = true;
		/// <summary>
		/// Defaults to false, and CheckAndPull returns at once while it stays false.
		/// </summary>
		private bool IsCheckAndPullEnabled;
		/// <summary>
		/// Kept so that Dispose can unsubscribe from the same instance's Drop event that
		/// OnItemInstanceAttached subscribed to.
		/// </summary>
		private DropTargetService dropTargetService;
		/// <summary>
		/// Pasted items waiting for the deferred CheckNew pass; removing an item from the container
		/// also takes it out of this list.
		/// </summary>
		private List<ItemInstance> ToCheck = new List<ItemInstance>();
		/// <summary>
		/// Keyed by item Id; each list holds the items last found overlapping that item, so both
		/// sides of an overlap can be re-evaluated when one of them moves or is removed.
		/// </summary>
		private readonly Dictionary<long, List<ItemInstance>> CurrentIntersection = new Dictionary<long, List<ItemInstance>>();
		/// <summary>
		/// Items dropped directly into the container; each is pulled once, on its next width or
		/// height change, and then removed from this list.
		/// </summary>
		private readonly List<ItemInstance> needToPull = new List<ItemInstance>();
		/// <summary>
		/// Set while ServDrop writes X and Y so that OnChildItemPropertyChanged skips a per-item
		/// check that ServDrop schedules as one full pass instead.
		/// </summary>
		private bool internalChangeXy;
		#endregion
		/// <summary>
		/// Static, so setting it turns off add-time position correction for every instance of this
		/// service at once.
		/// </summary>
		public static bool DenyCorrectOnAddLink;

		#region VisualInstance override methods

		/// <summary>
		/// Subscriptions made here are undone in Dispose; the drop target and the container are
		/// optional and are only hooked when present.
		/// </summary>
		protected override void OnItemInstanceAttached()
		{
			dropTargetService = VisualInstance.FindService<DropTargetService>(true);
			if (dropTargetService != null)
			{
				dropTargetService.Drop += ServDrop;
			}
			if (ElementsInstance != null)
			{
				ElementsInstance.ChildItemLinkChanged += ContainerInstance_ItemLinkChanged;
			}
			VisualInstance.ItemInstance.ProjectInstance.ProjectChanged += ProjectInstance_ProjectChanged;
			VisualInstance.ItemInstance.ChildItemLinkChanged += ItemInstance_ChildItemLinkChanged;
		}

		private void ProjectInstance_ProjectChanged(object sender, NotifyProjectChangeEventArgs e)
		{
			// Only clipboard pastes are handled, and the cast relies on that action always
			// carrying NotifyProjectClipboardChangeEventArgs.
			if (e.Action == NotifyProjectChangeAction.ClipboardPaste)
			{
				var ee = (NotifyProjectClipboardChangeEventArgs)e;
				if (ee.Items.Count == 0)
				{
					return;
				}
				// The first pasted item decides for the whole batch: a paste into any other
				// container is left to that container's service.
				if (ee.Items.First().UngroupedParent != ElementsInstance)
				{
					return;
				}

				// Prefers the Roots array length and falls back to the RootSnapshots count when
				// Roots is null.
				int rootSnapshotsCount = ee.ItemsSnapsot.Roots != null ? ee.ItemsSnapsot.Roots.Length : ee.ItemsSnapsot.RootSnapshots.Count;
				int pastedItemsNum = ee.Items.Count;
				PasteHelper.CorrectPaste(this, VisualInstance, ee.Items, ee.ActionType, rootSnapshotsCount, pastedItemsNum, ElementsInstance.UngroupedChilds.ToList());

				var sel = VisualInstance.ProjectInstance.GetService<SelectionService>();
				if (sel == null)
				{
					return;
				}

				// Visual lookup starts at the first child of the visual container when there is
				// one, otherwise at this service's own visual.
				var ancestor = VisualInstance.VisualContainer?.Childs?.FirstOrDefault().Value ?? VisualInstance;

				var visualInstancesForItems = SelectionService.FindVisualInstancesForItemInstances(ancestor, ee.Items);
				sel.SetCurrentVisuals(visualInstancesForItems, SelectionTypes.Replace, true);
				// Validation is deferred through LazyInvoke, so it runs after the pasted items
				// have been positioned by CorrectPaste.
				foreach (var item in ee.Items)
				{
					ToCheck.Add(item);
					SystemServices.Instance.GetService<IUIService>().LazyInvoke(CheckNew);
				}
			}
		}

		private void ItemInstance_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			var x = e;
			// Reacts only to ownership links added to this container: the new child is validated,
			// and may also be repositioned as if pasted at the menu coordinates.
			if (e.LinkType == CommonLinks.Own)
			{
				if (e.OtherItem == ElementsInstance)
				{
					if (e.Action == NotifyItemLinkChangedAction.AddLink)
					{
						CheckValidArrange(e.Item);
						if (!DenyCorrectOnAddLink)
						{
							// Correction needs the config switch and the item to sit under this
							// visual's item; the static DenyCorrectOnAddLink overrides both.
							if (Config.CorrectOnAdd && x.Item.HasParent(VisualInstance.ItemInstance, false))
							{
								PasteHelper.PasteByMenuCoord(this, VisualInstance, new List<ItemInstance> { x.Item }, true, ElementsInstance.UngroupedChilds.ToList());
							}
						}
					}
				}
			}
		}

		protected override void OnChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
		{
			// A null PropertyType is treated as any property having changed, so then both the
			// position block and the size block run.
			if (e.PropertyType == null || e.PropertyType.TypeName == "Designer.Layout.X" || e.PropertyType.TypeName == "Designer.Layout.Y")
			{
				// Skips drop-time writes; ServDrop validates the whole container afterwards.
				if (internalChangeXy)
				{
					return;
				}

				if (e.Item.UngroupedParent == ElementsInstance)
				{
					CheckValidArrange(e.Item);
				}
			}

			// Size changes are not guarded by internalChangeXy, so they are always validated.
			if (e.PropertyType == null || e.PropertyType.TypeName == "Designer.Layout.Height" || e.PropertyType.TypeName == "Designer.Layout.Width")
			{
				if (e.Item.UngroupedParent == ElementsInstance)
				{
					var inst = e.Item;
					if (inst == null)
					{
						return;
					}

					// A dropped item is pulled only on its first size change after the drop;
					// removing it first makes the pull happen once.
					if (needToPull.Contains(inst))
					{
						needToPull.Remove(inst);
						CheckAndPull(inst);
					}

					CheckValidArrange(inst);
				}
			}
		}

		private void ContainerInstance_ItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
		{
			// Fires when a child leaves the container; its overlap records must go so that former
			// neighbours do not stay marked NotValid because of it.
			if (e.LinkType == CommonLinks.Own && e.Direction == LinkDirection.Forward && e.Action == NotifyItemLinkChangedAction.RemoveLink && e.Item != null)
			{
				if (CurrentIntersection.ContainsKey(e.Item.Id))
				{
					// Each item recorded against the removed one is re-checked from scratch, since
					// it may still overlap something else.
					foreach (var child in CurrentIntersection[e.Item.Id])
					{
						child.SetProperty(DesignerProperties.NotValid, IsIntersect(child).Count != 0);
					}
					CurrentIntersection.Remove(e.Item.Id);
				}

				// ToArray copies are taken because lists and keys are removed while being walked.
				foreach (var check in CurrentIntersection.ToArray())
				{
					foreach (var e1 in check.Value.ToArray())
					{
						if (e1.Id == e.Item.Id)
						{
							check.Value.Remove(e1);
						}
					}

					// Keys whose lists become empty are dropped, so the map holds only items with
					// at least one recorded overlap partner.
					if (check.Value.Count == 0)
					{
						CurrentIntersection.Remove(check.Key);
					}
				}
				ToCheck.Remove(e.Item);
			}
		}

		/// <summary>
		/// Runs deferred through LazyInvoke; clears the queue after checking so an item is not
		/// validated twice on the same queue.
		/// </summary>
		private void CheckNew()
		{
			foreach (var item in ToCheck)
			{
				CheckValidArrange(item);
			}
			ToCheck.Clear();
		}

		public override void Dispose()
		{
			// Base disposal runs first, then the caches are cleared and every subscription made in
			// OnItemInstanceAttached is removed.
			base.Dispose();
			CurrentIntersection.Clear();
			// Отписка от событий ItemInstance.
			if (ElementsInstance != null)
			{
				ElementsInstance.ChildItemLinkChanged -= ContainerInstance_ItemLinkChanged;
			}
			if (VisualInstance.ItemInstance != null)
			{
				VisualInstance.ItemInstance.ChildItemLinkChanged -= ItemInstance_ChildItemLinkChanged;
				VisualInstance.ItemInstance.ProjectInstance.ProjectChanged -= ProjectInstance_ProjectChanged;
			}

			// Отписываем прикрепленные обработчики.
			if (dropTargetService != null)
			{
				dropTargetService.Drop -= ServDrop;
			}
			LastOpacity.Clear();
			needToPull.Clear();
			ItemInstances?.Clear();
		}
		#endregion

		#region Coordinates Optimization
		/// <summary>
		/// Пересечение множества м и как с прямоугольником b
		/// </summary>
		/// <param name="inst"></param>
		private List<ItemInstance> IsIntersect(ItemInstance inst)
		{
			// Returns the siblings whose rectangle meets this item's rectangle; an item without
			// properties or with zero or negative width or height overlaps nothing.
			if (!IsIntersectControlEnabled)
			{
				return new List<ItemInstance>();
			}

			PropertiesPresenterService presenter = inst.Properties;
			if (presenter == null)
			{
				return new List<ItemInstance>();
			}

			// Direct casts: these properties must hold boxed doubles, otherwise the cast throws.
			var x = (double)presenter["Designer.Layout.X"];
			var y = (double)presenter["Designer.Layout.Y"];

			var w = GetActualWidth(inst, false);
			var h = GetActualHeight(inst, false);

			if ((w <= 0) || (h <= 0))
			{
				return new List<ItemInstance>();
			}

			#region Определяем матрицу рамки.
			// One unit is taken off width and height so that edge-touching items are not counted:
			// an item at X 0 with width 100 ends at 99, and a neighbour at X 100 starts past it,
			// whereas with full widths Rect.IntersectsWith would count the shared edge at 100.
			var origRect = new Rect(x, y, w - 1, h - 1);

			return IsIntersect(inst, origRect);
			#endregion
		}

		/// <summary>
		/// Tests the given rectangle against every ungrouped child of the container except inst
		/// itself; children with zero width or height are skipped.
		/// </summary>
		private List<ItemInstance> IsIntersect(ItemInstance inst, Rect origRect)
		{
			List<ItemInstance> intersectedItems = new List<ItemInstance>();
			if (!IsIntersectControlEnabled)
			{
				return intersectedItems;
			}
			#region Перебираем все дочерние элементы...
			foreach (var ch in ElementsInstance.UngroupedChilds)
			{
				// хотя себя не сравниваем
				if (ch == inst)
				{
					continue; //Сравнивать не с чем.
				}

				var pres = ch;
				var left = pres.GetPropertyValue<double>("Designer.Layout.X");
				var top = pres.GetPropertyValue<double>("Designer.Layout.Y");
				var w = GetActualWidth(pres, false);
				var height = GetActualHeight(pres, false);

				if ((w == 0) || (height == 0))
				{
					continue;
				}

				// Siblings get the same one-unit shrink, so the edge rule applies on both sides of
				// the test.
				var r = new Rect(left, top, w - 1, height - 1);
				if (r.IntersectsWith(origRect))
				{
					intersectedItems.Add(ch);
				}
			}

			#endregion
			return intersectedItems;
		}

		#region PositionCorrectionMethods

		/// <summary>
		///     Этот метод добавляет элемент к списку пересечения и проверяет его свойство «NotValid».
		/// </summary>
		/// <param name="inst"> Проверяемый элемент</param>
		private void CheckValidArrange(ItemInstance inst)
		{
			// With validation switched off in config, NotValid flags and the intersection map are
			// left as they are.
			if (!Config.ValidateIntersection)
			{
				return; // OFF.
			}

			var newIntersect = IsIntersect(inst);
			// The item is invalid if it overlaps anything; every item it overlaps is marked
			// invalid too and records inst as an overlap partner.
			inst.SetProperty(DesignerProperties.NotValid, newIntersect.Count != 0);
			foreach (var o in newIntersect)
			{
				o.SetProperty(DesignerProperties.NotValid, true);
				if (!CurrentIntersection.ContainsKey(o.Id))
				{
					CurrentIntersection.Add(o.Id, new List<ItemInstance>());
				}
				CurrentIntersection[o.Id].Add(inst);
			}
			// Former partners that no longer overlap inst are re-evaluated against all siblings,
			// because they may still overlap a third item.
			if (CurrentIntersection.ContainsKey(inst.Id))
			{
				foreach (var intersectedInstance in CurrentIntersection[inst.Id])
				{
					if (!newIntersect.Contains(intersectedInstance))
					{
						intersectedInstance.SetProperty(DesignerProperties.NotValid, IsIntersect(intersectedInstance).Count != 0);
					}
				}
			}
			else
			{
				// Adds a placeholder key; the next line replaces it with the real list.
				CurrentIntersection.Add(inst.Id, null);
			}
			// Stores a copy, so later edits to the map do not change the list returned by
			// IsIntersect.
			CurrentIntersection[inst.Id] = new List<ItemInstance>(newIntersect);
		}

		/// <summary>
		///     Этот метод пытается разместить и проверить элемент на пересечение
		/// </summary>
		/// <param name="inst">Проверяемый элемент</param>
		/// <param name="lef">Позиция слева</param>
		/// <param name="to">Позиция сверху</param>
		/// <returns>TRUE -- NO intersection!</returns>
		private bool TryPlaceAt(ItemInstance inst, double lef, double to, Size RenderSize)
		{
			// Negative candidates are clamped to zero, so a spot left of or above the origin is
			// tested at the canvas edge.
			if (lef < 0)
			{
				lef = 0;
			}
			if (to < 0)
			{
				to = 0;
			}
			// Uses the full render size without the one-unit shrink that IsIntersect(inst) applies
			// to inst's own rectangle, so the placement test is slightly stricter than validation.
			var origRect = new Rect(lef, to, RenderSize.Width, RenderSize.Height);
			var newIntersect = IsIntersect(inst, origRect);
			if (newIntersect.Count == 0)
			{
				SetX(inst, lef);
				SetY(inst, to);
				inst.SetProperty(DesignerProperties.IsArranged, true);
				return true;
			}
			return false;
		}

		/// <summary>
		///     Этот метод ищет свободное место для экземпляра
		/// </summary>
		/// <param name="el">Проверяемый экземпляр</param>
		/// <param name="vv">Элемент, на котором произошло пересечение</param>
		/// <param name="renderSize">ActualWidth и ActualHeight</param>
		/// <returns>TRUE, если место найдено</returns>
		private bool TryToPlace(ItemInstance el, ItemInstance vv, Size renderSize)
		{
			// Tries four spots around vv, 10 units away, in the order left, top, right, bottom,
			// and keeps the first free one; for vv at (100,50) sized 80x40 and el sized 60x30 the
			// candidates are (30,50), (100,10), (190,50) and (100,100).
			var left = vv.GetPropertyValue<double>("Designer.Layout.X");
			var to = vv.GetPropertyValue<double>("Designer.Layout.Y");
			var w = GetActualWidth(vv, false);
			var height = GetActualHeight(vv, false);
			var r = new Rect(left, to, w, height);

			var ok = r.Left;
			var ot = r.Top;
			var ob = r.Bottom;
			var or = r.Right;

			const int padding = 10;

			// Check on the left side
			var nl = ok - padding - renderSize.Width;
			var nt = ot;
			if (TryPlaceAt(el, nl, nt, renderSize))
			{
				return true;
			}

			// Check on the TOP side
			nl = ok;
			nt = ot - padding - renderSize.Height;
			if (TryPlaceAt(el, nl, nt, renderSize))
			{
				return true;
			}

			// Check on the RIGHT side
			nl = or + padding;
			nt = ot;
			if (TryPlaceAt(el, nl, nt, renderSize))
			{
				return true;
			}

			// Check on the BOTTOM side
			nl = ok;
			nt = ob + padding;
			if (TryPlaceAt(el, nl, nt, renderSize))
			{
				return true;
			}

			return false;
		}
		#endregion

		/// <summary>
		/// Этот метод оптимизирует позицию некоторых элементов DataModel
		/// </summary>
		private void OptimizeArrange()
		{
		}
		#endregion

		#region Canvas position handlers

		/// <summary>
		/// Snapping uses the static helper on ArrangeService with this service's visual as context.
		/// </summary>
		protected override Point SnapPosition(Point pos, bool snapToMore) => ArrangeService.SnapPosition(VisualInstance, pos, snapToMore);

		#endregion

		#region Drop

		/// <summary>
		/// Сброс перемещаемых элементов.
		/// </summary>
		private void ServDrop(object sender, VisualDropEventArgs e)
		{
			var draggedVisuals = e.Data;
			// Every dragged item takes the same drop point, relative to the panel, so a multi-item
			// drop stacks them at one snapped position.
			var ancestor = GetPanel();

			if ((draggedVisuals != null) && (draggedVisuals.Length > 0))
			{
				foreach (var item in draggedVisuals)
				{
					if (item == null)
					{
						continue;
					}

					var pos = e.GetPosition(ancestor);
					var snapPos = SnapPosition(pos, false);
					// The flag covers only the X, Y and IsArranged writes so that those writes do
					// not trigger per-item validation.
					internalChangeXy = true;

					if (snapPos.X < 0)
					{
						snapPos.X = 0;
					}
					if (snapPos.Y < 0)
					{
						snapPos.Y = 0;
					}

					SetX(item, snapPos.X);
					SetY(item, snapPos.Y);
					item.SetProperty(DesignerProperties.IsArranged, true);

					internalChangeXy = false;
					// Only items whose direct parent is the container are queued for a pull;
					// grouped items are not.
					if (item.Parent == ElementsInstance)
					{
						needToPull.Add(item);
					}

					var ui = VisualInstance.ProjectInstance.GetService<IUIService>();
					// Schedules a full pass over all children instead of checking each item, since
					// moving one item can change the validity of others.
					ui.LazyInvoke(CheckAllValidity);
				}
			}
		}

		private void CheckAllValidity()
		{
			// Walks OrderedChilds, whereas the overlap tests in IsIntersect walk UngroupedChilds.
			foreach (var child in ElementsInstance.OrderedChilds)
			{
				CheckValidArrange(child);
			}
		}

		#region Pull

		/// <summary>
		/// проверка ривязки.
		/// </summary>
		private void CheckAndPull(ItemInstance inst)
		{
			// Pushes siblings away from inst when inst overlaps something.
			if (!IsCheckAndPullEnabled)
			{
				return;
			}

			//1. проверка ривязки (то есть есть ли пересечение)

			var inters = IsIntersect(inst);
			//2. отталкиваем
			if (inters.Count != 0)
			{
				var left = inst.GetPropertyValue<double>("Designer.Layout.X");
				var top = inst.GetPropertyValue<double>("Designer.Layout.Y");
				var w = GetActualWidth(inst, false);
				var h = GetActualHeight(inst, false);

				// Only children strictly to the right of and below inst's top-left corner are
				// moved; children above or to the left are never touched.
				var chs = ElementsInstance.UngroupedChilds.Where(c => c.GetPropertyValue<double>("Designer.Layout.X") > left && c.GetPropertyValue<double>("Designer.Layout.Y") > top);
				if (chs.Count() != 0)
				{
					var mostNearestLeft = chs.Min(c => c.GetPropertyValue<double>("Designer.Layout.X"));
					var mostNearestTop = chs.Min(c => c.GetPropertyValue<double>("Designer.Layout.Y"));

					// Shifts so that the nearest X starts one unit past inst's right edge and the
					// nearest Y one unit past its bottom: for inst at (10,10) sized 100x50 and
					// children at (50,40) and (200,30), minima are X 50 and Y 30, so diffX is 61
					// and diffY is 31, and both children move by (61,31).
					var diffX = left + w - mostNearestLeft + 1;
					var diffY = top + h - mostNearestTop + 1;
					// All moves go into one transaction, so they undo as a single step.
					using (var transaction = ElementsInstance.ActionManager.CreateTransaction("Автоматический сдвиг " + inst.FullName))
					{
						foreach (var c in chs)
						{
							var ox = c.GetPropertyValue<double>("Designer.Layout.X");
							var oy = c.GetPropertyValue<double>("Designer.Layout.Y");

							var x = ox + diffX;
							if (x < 0)
							{
								x = 0;
							}
							var y = oy + diffY;
							if (y < 0)
							{
								y = 0;
							}

							SetX(c, x);
							SetY(c, y);
							c.SetProperty(DesignerProperties.IsArranged, true);
						}
						transaction.Commit();
					}
				}
			}
		}
		#endregion
		#endregion

		#region VisualInstance create arrange

		protected override void ArrangeAt(ItemInstance el, Point coord)
		{
			// Places a newly created element at the snapped point, clamped to non-negative
			// coordinates, and marks it arranged.
			var snapPos = SnapPosition(coord, false);

			if (snapPos.X < 0)
			{
				snapPos.X = 0;
			}
			if (snapPos.Y < 0)
			{
				snapPos.Y = 0;
			}

			SetX(el, snapPos.X);
			SetY(el, snapPos.Y);
			el.SetProperty(DesignerProperties.IsArranged, true);
		}
		#endregion

		#region VisualInstance transforms

		protected override void EndTransformPreview(ItemInstance obj, TransformEvents e)
		{
			try
			{
				// Обновляем координаты экземпляра DataModel.

				if (AdornerLayer != null)
				{
					// Preview adorners are removed before any property is written.
					foreach (var adornerEntry in OverlayElement)
					{
						AdornerLayer.Remove(adornerEntry.Value);
					}
				}

				// Fit and reset flags are applied before the cancel check, so they take effect
				// even when the transform is canceled.
				if ((e.Operation & TransformOperations.FitToWidth) == TransformOperations.FitToWidth
					&& ItemInstances != null)
				{
					foreach (var instance in ItemInstances)
					{
						instance.ResetProperty("Designer.Layout.Width", false);
					}
				}

				if ((e.Operation & TransformOperations.FitToHeight) == TransformOperations.FitToHeight
					&& ItemInstances != null)
				{
					foreach (var instance in ItemInstances)
					{
						instance.ResetProperty("Designer.Layout.Height", false);
					}
				}

				if ((e.Operation & TransformOperations.ResetRotateCenter) == TransformOperations.ResetRotateCenter
					&& ItemInstances != null)
				{
					foreach (var instance in ItemInstances)
					{
						instance.SetProperty("Designer.Transform.CenterX", 0);
						instance.SetProperty("Designer.Transform.CenterY", 0);
					}
				}

				if ((e.Operation & TransformOperations.ResetRotate) == TransformOperations.ResetRotate
					&& ItemInstances != null)
				{
					foreach (var instance in ItemInstances)
					{
						instance.SetProperty("Designer.Transform.Angle", 0);
					}
				}

				// A canceled or unprocessed transform ends its transaction without keeping the
				// change; the finally block still resets IsDragging.
				if (e.Canceled || !TransformProcessed)
				{
					// сбрасываем историю UndoRedo
					EndTransformTransaction(false);
					return;
				}

				if ((e.Operation & TransformOperations.Rotate) == TransformOperations.Rotate
					&& ItemInstances != null)
				{
					foreach (var instance in ItemInstances)
					{
						if (OverlayElement.ContainsKey(instance))
						{
							if (OverlayElement[instance].DesiredTransform is RotateTransform rotTransform)
							{
								var angle = instance.GetPropertyValue<double>("Designer.Transform.Angle");
								var newAngle = rotTransform.Angle;

								// The adorner's rotation is added to the stored angle and wrapped:
								// 350 plus 20 gives 10. C# remainder keeps the sign, so a negative
								// sum stays negative.
								var resultAngle = (angle + newAngle) % 360;

								instance.SetProperty("Designer.Transform.Angle", resultAngle);
							}
						}
					}
				}

				if ((e.Operation & TransformOperations.Move) == TransformOperations.Move
					&& IsDragging && ItemInstances != null)
				{
					// A copy is iterated; the property writes below may raise handlers while the
					// loop runs.
					foreach (var instance in ItemInstances.ToArray())
					{
						if (OverlayElement.ContainsKey(instance))
						{
							var top = instance.GetPropertyValue<double>("Designer.Layout.Y");
							var left = instance.GetPropertyValue<double>("Designer.Layout.X");
							var scaleX =
								instance.GetPropertyValue<double>("Designer.Transform.ScaleX");
							var scaleY =
								instance.GetPropertyValue<double>("Designer.Transform.ScaleY");

							// Move offsets are scaled by the item's ScaleX and ScaleY, unlike the
							// resize branch below, which adds them unscaled.
							left += OverlayElement[instance].LeftOffset * scaleX;
							top += OverlayElement[instance].TopOffset * scaleY;
							// Приводим отрицательные к minValue.
							if (left < 0)
							{
								left = 0;
							}
							if (top < 0)
							{
								top = 0;
							}

							var p = new Point(left, top);
							SetX(instance, p.X);
							SetY(instance, p.Y);
							instance.SetProperty(DesignerProperties.IsArranged, true);
						}
					}
				}

				if ((e.Operation & TransformOperations.ShrinkToHeight) == TransformOperations.ShrinkToHeight && ItemInstances != null)
				{
					foreach (ItemInstance instance in ItemInstances)
					{
						instance.ResetProperty("Designer.Layout.Height", false);
					}
				}
				if ((e.Operation & TransformOperations.ShrinkToWidth) == TransformOperations.ShrinkToWidth && ItemInstances != null)
				{
					foreach (ItemInstance instance in ItemInstances)
					{
						instance.ResetProperty("Designer.Layout.Width", false);
					}
				}
				if ((e.Operation & TransformOperations.ResizeLeft) == TransformOperations.ResizeLeft
					|| (e.Operation & TransformOperations.ResizeRight) == TransformOperations.ResizeRight
					|| (e.Operation & TransformOperations.ResizeTop) == TransformOperations.ResizeTop
					|| (e.Operation & TransformOperations.ResizeBottom) == TransformOperations.ResizeBottom)
				{
					if (ItemInstances != null)
					{
						foreach (var instance in ItemInstances)
						{
							if (OverlayElement.ContainsKey(instance))
							{
								var top = instance.GetPropertyValue<double>("Designer.Layout.Y");
								var left = instance.GetPropertyValue<double>("Designer.Layout.X");
								var scaleX =
									instance.GetPropertyValue<double>("Designer.Transform.ScaleX");
								var scaleY =
									instance.GetPropertyValue<double>("Designer.Transform.ScaleY");

								var adorner = OverlayElement[instance];
								left += adorner.LeftOffset;
								top += adorner.TopOffset;

								var width = adorner.Width;
								var height = adorner.Height;

								var angle = instance.GetPropertyValue<double>("Designer.Transform.Angle");
								var renderSize = new Point(adorner.ActualWidth, adorner.ActualHeight);

								// Sizes come from the adorner's rendered size; a nonzero size
								// under 10 is raised to 10, and a zero size is not written at all.
								var newWidth = Math.Abs(renderSize.X);
								var newHeight = Math.Abs(renderSize.Y);

								if ((newWidth != 0) && (newWidth < 10))
								{
									newWidth = 10;
								}

								if ((newHeight != 0) && (newHeight < 10))
								{
									newHeight = 10;
								}

								var isDockPanel = false;
								var isDockPanelVertical = false;
								// In a panel with subtype Panel.Dock, an item docked UP or DOWN
								// keeps its width and any other dock value keeps its height, so
								// only the dimension along the dock axis is written.
								if (VisualInstance.ItemInstance.SubTypeName == "Panel.Dock")
								{
									var dockType = instance.GetPropertyValue<string>("Designer.Layout.Dock")?.ToUpper();
									if (dockType == "UP" || dockType == "DOWN")
									{
										isDockPanel = true;
									}
									else
									{
										isDockPanelVertical = true;
									}
								}
								if (!isDockPanel && newWidth != 0)
								{
									instance.SetProperty("Designer.Layout.Width", newWidth);
								}
								if (!isDockPanelVertical && newHeight != 0)
								{
									instance.SetProperty("Designer.Layout.Height", newHeight);
								}

								// Приводим отрицательные к minValue.
								if (left < 0)
								{
									left = 0;
								}
								if (top < 0)
								{
									top = 0;
								}

								SetX(instance, left);
								SetY(instance, top);
								instance.SetProperty(DesignerProperties.IsArranged, true);
							}
						}
					}

					// проверим на пересечение
					if (ItemInstances != null)
					{
						foreach (var instance in ItemInstances)
						{
							if (instance.Parent == ElementsInstance)
							{
								CheckValidArrange(instance);
							}
						}
					}
				}
			}
			finally
			{
				// Runs on every exit path, including the early return after a cancel.
				IsDragging = false;

				EndTransformTransaction();
			}
		}

		protected override void StartIntermediateTransform(ItemInstance obj, TransformEvents e, VisualInstance visinst)
		{
			// A single given visual takes precedence over the current selection.
			var visuals = new List<VisualInstance>();

			if (visinst != null)
			{
				visuals.Add(visinst);
			}
			else
			{
				visuals.AddRange(SelectionService.CurrentVisualSelection);
			}

			ItemInstances = new List<ItemInstance>();
			foreach (var i in visuals)
			{
				// Items inside groups or other containers are left out of the transform.
				if (i.ItemInstance.Parent == ElementsInstance)
				{
					ItemInstances.Add(i.ItemInstance);
				}
			}

			// With nothing to transform, no transaction is started and opacity is not changed.
			if (ItemInstances.Count == 0)
			{
				return;
			}

			StartTransformTransaction(e.Operation);

			LastOpacity.Clear();
			foreach (var i in ItemInstances)
			{
				// The original opacity is kept per item so that EndIntermediateTransform can
				// restore it; items are shown at 0.7 during the transform.
				LastOpacity.Add(i, i.GetPropertyValue<double>("Designer.Element.Opacity"));
				i.SetProperty("Designer.Element.Opacity", 0.7);
			}
		}

		protected override void ProcessIntermediateTransform(ItemInstance obj, TransformEvents e)
		{
			// Если отменено, отменить.
			if (e.Canceled)
			{
				return;
			}

			if (SelectionService == null)
			{
				return;
			}

			if (obj == null)
			{
				return;
			}

			// Not selected means nothing is resized or moved here; EndIntermediateTransform still
			// restores opacity for every item.
			if (!obj.IsSelected)
			{
				//Достаточно проверить первый т.к. сервис выбора работает со всеми свойствами
				// если объект не выбран то и трансформацию не делаем
				// но ВЫХОДИТЬ НЕЛЬЗЯ Т.К. НАДО СБРОСИТЬ ОПАЦИТИ ДЛЯ ВСЕХ
			}
			else
			{
				var minLeft = double.MaxValue;
				var minTop = double.MaxValue;
				var operation = e.Operation;

				if (((operation & TransformOperations.ResizeBottom) == TransformOperations.ResizeBottom) ||
					((operation & TransformOperations.ResizeTop) == TransformOperations.ResizeTop) ||
					((operation & TransformOperations.ResizeLeft) == TransformOperations.ResizeLeft) ||
					((operation & TransformOperations.ResizeRight) == TransformOperations.ResizeRight))
				{
					double minDeltaHorizontal;
					double minDeltaVertical;
					// minDeltaVertical and minDeltaHorizontal are the smallest height and width
					// among the items, so a shrink can never exceed the smallest item's size.
					CalculateDragLimits(ItemInstances, out minLeft, out minTop, out minDeltaHorizontal, out minDeltaVertical);

					foreach (var inst in ItemInstances)
					{
						var w = GetActualWidth(inst, false);
						var h = GetActualHeight(inst, false);

						// ResizeBottom
						if ((operation & TransformOperations.ResizeBottom) == TransformOperations.ResizeBottom)
						{
							// Height works out to h minus delta: with h 100 and VerticalChange 20,
							// delta is -20 and height becomes 120; a drag of -150 with a smallest
							// height of 100 is capped at delta 100, giving height 0, which is
							// still written.
							var delta = Math.Min(-e.VerticalChange, minDeltaVertical);
							var scale = ((h) - delta) / (h);
							var height = (h) * scale;
							if (height >= 0)
							{
								inst.SetProperty("Designer.Layout.Height", height);
							}
						}

						// ResizeTop
						if ((operation & TransformOperations.ResizeTop) == TransformOperations.ResizeTop)
						{
							// The lower bound of -minTop keeps the top edge at or below zero: with
							// Y 30, h 100 and VerticalChange -50, delta becomes -30, so Y goes to
							// 0 and height to 130.
							var delta = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);
							var scale =
								((h) - delta) /
								(h);
							var staticH = inst.GetPropertyValue<double>("Designer.Layout.Y");
							// h times (scale minus 1) equals minus delta, so Y moves by delta and
							// the bottom edge stays in place.
							inst.SetProperty("Designer.Layout.Y", staticH - (h) * (scale - 1));

							var height = (h) * scale;
							if (height >= 0)
							{
								inst.SetProperty("Designer.Layout.Height", height);
							}
						}

						// ResizeLeft
						if ((operation & TransformOperations.ResizeLeft) == TransformOperations.ResizeLeft)
						{
							// Same rule as ResizeTop on the horizontal axis: X moves by delta
							// within -minLeft, and the right edge stays fixed.
							var delta = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);
							var scale = ((w) - delta) / (w);
							var staticW = inst.GetPropertyValue<double>("Designer.Layout.X");
							inst.SetProperty("Designer.Layout.X", staticW - (w) * (scale - 1));

							var wOnly = (w) * scale;
							// A width must be strictly positive to be written, while a height of
							// zero is accepted above.
							if (wOnly > 0)
							{
								inst.SetProperty("Designer.Layout.Width", wOnly);
							}
						}

						// ResizeRight
						if ((operation & TransformOperations.ResizeRight) == TransformOperations.ResizeRight)
						{
							// Only width changes; it grows by HorizontalChange, with the shrink
							// capped at the narrowest item's width.
							var delta = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
							var scale = ((w) - delta) / (w);
							var wOnly = (w) * scale;
							if (wOnly > 0)
							{
								inst.SetProperty("Designer.Layout.Width", wOnly);
							}
						}
					}
				}

				if ((operation & TransformOperations.Move) == TransformOperations.Move)
				{
					double minDeltaHorizontal;
					double minDeltaVertical;

					foreach (var inst in ItemInstances)
					{
						var x = inst.GetPropertyValue<double>("Designer.Layout.X");
						var y = inst.GetPropertyValue<double>("Designer.Layout.Y");

						// A NaN coordinate forces the group minimum to 0, which stops the group
						// moving left or up at all.
						minLeft = double.IsNaN(x) ? 0 : Math.Min(x, minLeft);
						minTop = double.IsNaN(y) ? 0 : Math.Min(y, minTop);
					}

					// The whole group moves by one shared delta, limited so that its leftmost and
					// topmost item stops at 0: items at X 15 and 40 dragged by -30 move by -15, to
					// 0 and 25.
					minDeltaHorizontal = Math.Max(-minLeft, e.HorizontalChange);
					minDeltaVertical = Math.Max(-minTop, e.VerticalChange);

					foreach (var inst in ItemInstances)
					{
						var x = inst.GetPropertyValue<double>("Designer.Layout.X");
						var y = inst.GetPropertyValue<double>("Designer.Layout.Y");

						if (double.IsNaN(x))
						{
							x = 0;
						}
						if (double.IsNaN(y))
						{
							y = 0;
						}

						x += minDeltaHorizontal;
						y += minDeltaVertical;

						// Snapping happens per item after the shared delta, so items can land on
						// different snap offsets.
						var snapPos = SnapPosition(new Point(x, y), false);

						if (snapPos.X < 0)
						{
							snapPos.X = 0;
						}
						if (snapPos.Y < 0)
						{
							snapPos.Y = 0;
						}

						SetX(inst, snapPos.X);
						SetY(inst, snapPos.Y);
						inst.SetProperty(DesignerProperties.IsArranged, true);
					}
				}
			}
		}

		protected override void EndIntermediateTransform(ItemInstance obj, TransformEvents e)
		{
			// Each item is pulled and then gets back the opacity saved in
			// StartIntermediateTransform; the LastOpacity lookup expects every item to have been
			// dimmed there.
			foreach (ItemInstance childinstance in ItemInstances)
			{
				CheckAndPull(childinstance);
				childinstance.SetProperty("Designer.Element.Opacity", LastOpacity[childinstance]);
			}

			LastOpacity.Clear();
			// Cancel ends the transaction without keeping the change; otherwise the transaction is
			// closed normally.
			if (e.Canceled)
			{
				EndTransformTransaction(false);
				return;
			}

			EndTransformTransaction();
		}


		/// <summary>
		/// Вычислить перемещение в граничных значениях.
		/// </summary>
		/// <param name="selectedItems"></param>
		/// <param name="minLeft"> Minimal key value for left property (will corrected in case several items).</param>
		/// <param name="minTop"> Minimal key value for top property (will corrected in case several items).</param>
		/// <param name="minDeltaHorizontal"> Minimal horizontal border value for dragging. (will corrected in case several items).</param>
		/// <param name="minDeltaVertical"> Minimal vertical border value for dragging (will corrected in case several items).</param>
		private void CalculateDragLimits(IEnumerable<ItemInstance> selectedItems, out double minLeft, out double minTop, out double minDeltaHorizontal, out double minDeltaVertical)
		{
			// Starts at MaxValue so the first item sets each minimum; with an empty selection all
			// four outputs stay at MaxValue.
			minLeft = double.MaxValue;
			minTop = double.MaxValue;
			minDeltaHorizontal = double.MaxValue;
			minDeltaVertical = double.MaxValue;

			foreach (var instance in selectedItems)
			{
				var x = instance.GetPropertyValue<double>("Designer.Layout.X");
				var y = instance.GetPropertyValue<double>("Designer.Layout.Y");
				var w = GetActualWidth(instance, false);
				var h = GetActualHeight(instance, false);

				// A NaN X or Y sets that minimum to 0, which then holds because Math.Min of 0 and
				// any non-negative value stays 0.
				minLeft = double.IsNaN(x) ? 0 : Math.Min(x, minLeft);
				minTop = double.IsNaN(y) ? 0 : Math.Min(y, minTop);

				// Smallest actual height and width among the items; the resize branches cap their
				// shrink with these values.
				minDeltaVertical = Math.Min(minDeltaVertical, h);
				minDeltaHorizontal = Math.Min(minDeltaHorizontal, w);
			}
		}
		#endregion
	}
}
