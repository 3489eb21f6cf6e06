/*
 * Finds the data objects behind WPF editor elements and brings a given item into view. The lookup
 * methods climb from a sender to a FrameworkElement ancestor and read its DataContext. ScrollTo
 * finds the item's visual, can replace the selection with it, and defers the scrolling to the
 * dispatcher. GotoFindResult turns a find result id into an item for ScrollTo, and GetCoords gives
 * ScrollTo a layout rectangle when no tree presenter exists.
 */
using System;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlvaVio.Framework.Core.DataModel.Filters;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;
using AlvaVio.Framework.UI.Extensions;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Library.Property;
using System.Windows.Threading;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project;

namespace AlvaVio.Framework.UI.Helpers
{
	/// <summary>
	/// Helper methods to use in every editor
	/// </summary>
	public class EditorHelper
	{
		[SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
		public static VisualInstance VisualInstance(object sender)
		{
			if (sender == null)
			{
				return null;
			}

			// Only the nearest FrameworkElement ancestor is checked; unlike AnyVisualInstance, no
			// higher ancestor is tried.
			var editor = sender.FindAncestor<FrameworkElement>();
			if (editor == null)
			{
				return null;
			}

			if (editor.DataContext is VisualInstance visualInstance)
			{
				return visualInstance;
			}

			return null;
		}

		[SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
		public static ItemInstance ItemInstance(object sender)
		{
			if (sender == null)
			{
				return null;
			}

			var editor = sender.FindAncestor<FrameworkElement>();
			if (editor == null)
			{
				return null;
			}

			if (editor.DataContext is ItemInstance itemInstance)
			{
				return itemInstance;
			}

			// A visual context is unwrapped to the item it shows, so either kind of DataContext
			// yields an ItemInstance.
			if (editor.DataContext is VisualInstance visualInstance)
			{
				return visualInstance.ItemInstance;
			}

			return null;
		}

		[SuppressMessage("ReSharper", "SuggestBaseTypeForParameter")]
		public static VisualInstance AnyVisualInstance(object sender)
		{
			if (sender == null)
			{
				return null;
			}

			// Each call starts from the visual parent of its argument, so the recursion at the end
			// climbs at least one level per step and returns null at the root of the visual tree.
			var obj = VisualTreeHelper.GetParent(sender as DependencyObject);
			if (obj == null)
			{
				return null;
			}

			var editor = obj.FindAncestor<FrameworkElement>();
			if (editor == null)
			{
				return null;
			}

			if (editor.DataContext is VisualInstance visualInstance)
			{
				return visualInstance;
			}

			return AnyVisualInstance(editor);
		}

		public static bool IsThisEditor(RoutedEventArgs e, FrameworkElement editor)
		{
			return true;
		}

		/// <summary>
		/// When a container has no visuals for the item, the search descends only into child
		/// containers whose item is among the item's parents, and returns the first non-empty
		/// result. With the defaults, containers at depths 0 through 6 are searched and deeper
		/// calls return an empty array.
		/// </summary>
		public static VisualInstance[] GetVisualInstancesForItemInstances(VisualInstance VisualContext,
			ItemInstance itemInstance,
			int currentDepth = 0,
			int MaxDepth = 7)
		{
			VisualInstance[] vis = new VisualInstance[0];
			if (currentDepth >= MaxDepth)
			{
				return vis;
			}

			if (!VisualContext.Disposed && VisualContext.VisualContainer != null)
			{
				vis = VisualContext.VisualContainer[new[] { itemInstance }];

				if (vis.Length == 0)
				{
					currentDepth++;
					foreach (var ch in VisualContext.VisualContainer.Childs.ToArray())
					{
						if (itemInstance.ParentsList.Contains(ch.Value.ItemInstance))
						{
							var g = GetVisualInstancesForItemInstances(ch.Value, itemInstance, currentDepth, MaxDepth);
							if (g.Length != 0)
							{
								return g;
							}
						}
					}
				}
			}

			return vis;
		}

		public static void ScrollTo(VisualInstance visualInstance, ItemInstance inst, bool unexpandPrevious = false, bool select = false)
		{
			if (inst == null)
			{
				return;
			}

			if (visualInstance.VisualContainer != null)
			{
				var treeService = visualInstance.GetService<PresenterService>();
				VisualInstance vis = null;

				if (treeService != null)
				{
					if (treeService is TreeViewPresenterService tr)
					{
						// Expanding down to the parent first makes the item's tree node exist
						// before the node lookup below.
						TreeNode.ExpandNode(tr, inst.Parent, unexpandPrevious);
					}

					treeService.NodeByItem.TryGetValue(inst.Id, out var nod);
					if (nod != null)
					{
						vis = (nod as Node).GetTreeVisualInstance(inst, visualInstance.VisualCreator.VisualElement as DependencyObject);
					}
				}

				if (vis == null)
				{
					vis = visualInstance.GetTreeVisualInstance(inst);
				}

				if (vis != null)
				{
					if (select)
					{
						var service = vis.ProjectInstance.GetService<SelectionService>();
						if (service == null)
						{
							return;
						}
						service.SetCurrentVisuals(new[]
						{
							vis
						}, SelectionTypes.Replace, true);
					}

					var el = vis.VisualCreator.VisualElement as FrameworkElement;
					if (el != null)
					{
						var vi = visualInstance.VisualContainer.Childs.FirstOrDefault();
						ScrollViewer sv = null;
						if (vi.Value != null)
						{
							sv = vi.Value.VisualCreator.VisualElement.FindAncestor<ScrollViewer>();
						}

						// The horizontal offset is captured now and reapplied inside the deferred
						// work.
						double offset = 0;
						if(sv != null)
						{
							offset = sv.HorizontalOffset;
						}

						// Background priority runs after pending layout and rendering, so the
						// position is measured once the expanded nodes are arranged.
						Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
						{
							if (treeService != null)
							{
								var tri = el.FindAncestor<TreeViewItem>();
								if (tri != null)
								{
									el = tri;
								}

								var tr = el.FindAncestor<TreeView>();
								if (tr != null)
								{
									var t = el.TransformToAncestor(tr);
									var p2 = t.Transform(new Point(0, 0));
									if (sv != null)
									{
										sv.ScrollToHorizontalOffset(offset);
										// Scrolling happens only when the item's top lies outside
										// the viewport, and the new offset centers it: offset 200,
										// item at Y 500 and viewport 300 give 200 + 500 - 150 =
										// 550.
										if (p2.Y < 0 || p2.Y > sv.ViewportHeight)
										{
											sv.ScrollToVerticalOffset(sv.ContentVerticalOffset+p2.Y-(sv.ViewportHeight/2));
										}
									}
								}
							}
							else if (sv != null)
							{
								// Without a tree presenter, the item's designer layout position is
								// used as the scroll offsets.
								var rect = GetCoords(vis.ItemInstance);
								sv.ScrollToHorizontalOffset(rect.Left);
								sv.ScrollToVerticalOffset(rect.Top);

							}

						}));
					}
				}
			}
		}

		public static Rect GetCoords(ItemInstance Element)
		{
			var Element1 = Element;

			var x = Element1.GetPropertyValue<double>("Designer.Layout.X");
			var y = Element1.GetPropertyValue<double>("Designer.Layout.Y");
			var h = Element1.GetPropertyValue<double>("Designer.Layout.Height");
			// A negative size falls back to the actual size and then to 100: Height -1 and
			// ActualHeight -1 give 100. Width follows the same rule.
			if (h < 0)
			{
				h = Element1.GetPropertyValue<double>("Designer.Layout.ActualHeight");
			}

			if (h < 0)
			{
				h = 100;
			}

			var w = Element1.GetPropertyValue<double>("Designer.Layout.Width");
			if (w < 0)
			{
				w = Element1.GetPropertyValue<double>("Designer.Layout.ActualWidth");
			}

			if (w < 0)
			{
				w = 100;
			}

			return new Rect(x, y, w, h);
		}

		public static void GotoFindResult(VisualInstance cont, FindResult err)
		{
			// Nothing happens when the project has no SelectionService; otherwise the item with
			// the result's id is scrolled to and selected.
			var service = cont.ProjectInstance.GetService<SelectionService>();
			if (service == null)
			{
				return;
			}
			var ItemInstance = cont.ProjectInstance.ItemById(err.Id);
			ScrollTo(cont, ItemInstance, false, true);
		}
	}
}
