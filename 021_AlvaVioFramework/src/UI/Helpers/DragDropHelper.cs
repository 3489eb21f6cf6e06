/*
 * Supports drag-and-drop in the visual editor by testing or forcing selection of a dragged visual
 * instance, waiting for an element to gain a presentation source, and finding the child that a
 * drop point falls before along one axis. GetInsertPosition calls
 * CheckIfConnectedToPresentationSource for each child before PointToScreen, because that call
 * needs a visual connected to a presentation source.
 */
namespace AlvaVio.Framework.UI.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using global::AlvaVio.Framework.Core.DataModel.Instances;
    using global::AlvaVio.Framework.Core.Services.Project;
    using global::AlvaVio.Framework.UI.Controls;
    using global::AlvaVio.Framework.UI.Services;
    using global::AlvaVio.Library;

    public class DragDropHelper
    {
        /// <summary>
        /// Returns true at once if the item is already selected. With select false it only asks
        /// CanSelect. With select true it returns true if any item under the mouse is already
        /// selected; otherwise it selects this item.
        /// </summary>
        public static bool TrySelect(VisualInstance visualInstance, bool select = false)
        {
			SelectionService selection = visualInstance.ProjectInstance.GetService<SelectionService>();
			if (!selection.CurrentSelection.Contains(visualInstance.ItemInstance))
			{
				ItemSelectionService itemSelectionService = visualInstance.FindService<ItemSelectionService>(true);
				if (itemSelectionService != null)
				{
				    if (select)
				    {
                        Dictionary<VisualInstance, FrameworkElement> ItemsUnderMouse = itemSelectionService.ItemsUnderMouse;
                        foreach (KeyValuePair<VisualInstance, FrameworkElement> kv in ItemsUnderMouse)
                        {
                            if (selection.CurrentSelection.Contains(kv.Key.ItemInstance))
                            {
                                return true;
                            }
                        }
                        try
					    {
						    // DenySelect stays set only while OnSelect runs; the finally block
						    // resets it even if OnSelect throws.
						    BaseDelayUpdateEditor.DenySelect = true;
						    itemSelectionService.OnSelect(new SelectEvents(new ItemInstance[] { visualInstance.ItemInstance }, new VisualInstance[] { visualInstance }));
						    // If the first select did not stick, this reports failure. Otherwise
						    // the selection is cleared and the item selected again so it ends up
						    // as the only selected item, and control falls through to return true.
						    if (!selection.CurrentSelection.Contains(visualInstance.ItemInstance))
						    {
							    return false;
						    }
						    selection.ClearSelection();
						    itemSelectionService.OnSelect(new SelectEvents(new ItemInstance[] { visualInstance.ItemInstance }, new VisualInstance[] { visualInstance }));
					    }
					    finally
					    {
						    BaseDelayUpdateEditor.DenySelect = false;
					    }
				    }
				    else
				    {
                        return itemSelectionService.CanSelect(new SelectEvents(new ItemInstance[] { visualInstance.ItemInstance }, new VisualInstance[] { visualInstance }));
                    }
                }
                else
                {
                    // No ItemSelectionService was found among the instance's services, so
                    // selection cannot happen.
                    return false;
                }
            }

        return true;
    }

    /// <summary>
    /// Проверяет, связан ли фрейм с PresentationSource (верхний контейнер), если нет, то ждет 100 раз по 100 мс
    /// </summary>
    public static void CheckIfConnectedToPresentationSource(FrameworkElement el)
		{
			// Attempts 0 through 100 pass the check, so the loop sleeps up to 101 times (about ten
			// seconds), then returns silently while still unconnected.
			int countAttempt = 0;
			while (true)
			{
				PresentationSource topParent = PresentationSource.FromVisual(el);
				if (topParent != null)
					break;

				el.UpdateLayout();
				if (countAttempt++ > 100)
					return;
				System.Threading.Thread.Sleep(100);
				MainWPF.DoEvents();
			}
		}

		public static ItemInstance GetInsertPosition(VisualInstance inst, Point coords, bool horizontal)
		{
			if (inst.VisualCreator.VisualElement is UIElement)
			{
				// Maps each child to the screen position of its centre. Any PointToScreen failure
				// makes the whole lookup return null.
				Dictionary<VisualInstance, Point> coordsChilds = new Dictionary<VisualInstance, Point>();
				for (int i = 0; i < inst.VisualContainer.Childs.Count; i++)
				{
					KeyValuePair<string, VisualInstance> child = inst.VisualContainer.Childs.ElementAt(i);
					FrameworkElement childVisual = child.Value.VisualCreator.VisualElement as FrameworkElement;

					CheckIfConnectedToPresentationSource(childVisual);
					try
					{
						coordsChilds.Add(child.Value, childVisual.PointToScreen(
							new Point(childVisual.ActualWidth / 2.0, childVisual.ActualHeight / 2.0)));
					}
					catch
					{
						return null;
					}
				}
				if (horizontal)
				{
					// Centres are sorted by X. A point beyond the last centre gives null.
					// Otherwise the scan keeps the child with the smallest positive gap, which is
					// the first centre to the right of the point. For centres 10, 50, 90 and point
					// 60, the gaps are -50, -10, 30, so the child at 90 is chosen. A point exactly
					// at 90 keeps the initial last child.
					var near = from c in coordsChilds
							   orderby c.Value.X
							   select c;

					if (near.Count() == 0)
						return null;
					var first = near.Last();
					VisualInstance found = first.Key;
					if (near.Last().Value.X < coords.X)
						return null;
					int maxIndex = -1;
					int index = 0;
					double maxValue = double.MaxValue;
					VisualInstance min = near.Select(c =>
										  {
											  double maxX = c.Value.X - coords.X;
											  if ((maxX < maxValue) && (maxX > 0.0))
											  {
												  maxIndex = index;
												  maxValue = maxX;
												  found = c.Key;
											  }
											  index++;
											  return found;
										  }).Last();

					return (min.ItemInstance);
				}
				else
				{
					// Same rule along Y for vertical layouts.
					var near = from c in coordsChilds
							   orderby c.Value.Y
							   select c;

					if (near.Count() == 0)
						return null;
					var first = near.Last();
					VisualInstance found = first.Key;
					if (near.Last().Value.Y < coords.Y)
						return null;
					int maxIndex = -1;
					int index = 0;
					double maxValue = double.MaxValue;
					VisualInstance min = near.Select(c =>
										  {
											  double maxX = c.Value.Y - coords.Y;
											  if ((maxX < maxValue) && (maxX > 0.0))
											  {
												  maxIndex = index;
												  maxValue = maxX;
												  found = c.Key;
											  }
											  index++;
											  return found;
										  }).Last();

					return (min.ItemInstance);
				}
			}
			// Instances whose visual element is not a UIElement give no insert position.
			return null;
		}
    }
}
