/*
 * Builds a categorized tree of palette nodes from the project's palette item cache and exposes it
 * to a WPF palette control. The tree is cached in the project's TreesCache under the ItemDataType
 * key. When the DataContext is first set to a VisualInstance, the control subscribes to the cache
 * service's ItemsChanged event. A change rebuilds the tree at once while the control is loaded, or
 * sets a flag that the next Loaded event acts on. UpdatePalette drops the cached tree, rebuilds it
 * with GetOrCreatePaletteNodeCollection and the recursive AddNode, then restores the selection by
 * RefName. The SelectedCategory callbacks and the collection's SelectedNode notification keep the
 * selected node and its IsSelected flag in step.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Editors.BasePaletteContainer
{
	public class BasePaletteContainer : ContentControl, IDisposable
	{
		/// <summary>
		/// Library prefixes in this list get no separate library node in AddNode, so their items
		/// are placed directly under the parent node.
		/// </summary>
		public static List<string> StandartLibrariesRefNames = new List<string> { "MainLibrary", "HMI" };

		public static DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(Core.Services.Project.ProjectCacheService.PaletteCacheItemCollection), typeof(BasePaletteContainer));
		public static DependencyProperty AllItemsSourceProperty = DependencyProperty.Register("AllItemsSource", typeof(Core.Services.Project.ProjectCacheService.PaletteCacheItemCollection), typeof(BasePaletteContainer));
		/// <summary>
		/// A null or empty value is coerced to the first category, and the change callback moves
		/// the IsSelected flag from the old node to the new one.
		/// </summary>
		public static DependencyProperty SelectedCategoryProperty = DependencyProperty.Register("SelectedCategory", typeof(PaletteNode), typeof(BasePaletteContainer), new PropertyMetadata(null, SelectedChanged, CoerceButtonColor));
		public static DependencyProperty CategorySourceProperty = DependencyProperty.Register("CategorySource", typeof(PaletteNodeCollection), typeof(BasePaletteContainer));
		public static DependencyProperty AllCategorySourceProperty = DependencyProperty.Register("AllCategorySource", typeof(PaletteNodeCollection), typeof(BasePaletteContainer));

		public Core.Services.Project.ProjectCacheService.PaletteCacheItemCollection ItemsSource
		{
			get { return (Core.Services.Project.ProjectCacheService.PaletteCacheItemCollection)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}

		public Core.Services.Project.ProjectCacheService.PaletteCacheItemCollection AllItemsSource
		{
			get { return (Core.Services.Project.ProjectCacheService.PaletteCacheItemCollection)GetValue(AllItemsSourceProperty); }
			set { SetValue(AllItemsSourceProperty, value); }
		}

		/// <summary>
		/// Writes the backing field directly and raises IsSelected for each node so bindings see
		/// the change; nothing happens when old and new are the same node.
		/// </summary>
		private static void SelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if ((PaletteNode)e.OldValue != (PaletteNode)e.NewValue)
			{
				if (e.OldValue != null)
				{
					((PaletteNode)e.OldValue)._isSelected = false;
					((PaletteNode)e.OldValue).NotifyPropertyChanged("IsSelected");
				}
				if (e.NewValue != null)
				{
					((PaletteNode)e.NewValue)._isSelected = true;
					((PaletteNode)e.NewValue).NotifyPropertyChanged("IsSelected");
				}
			}
		}
		/// <summary>
		/// A null or empty-string value becomes the first node of CategorySource when it has any
		/// nodes; with no nodes, null stays null. SelectedCategory is also assigned here, inside
		/// the coercion.
		/// </summary>
		private static object CoerceButtonColor(DependencyObject d, object value)
		{
			var w = d as BasePaletteContainer;
			if (value == null || value.ToString() == "")
			{
				if (w.CategorySource.Count != 0)
				{
					w.SelectedCategory = w.CategorySource.FirstOrDefault();
					return w.CategorySource.FirstOrDefault();
				}
			}
			return value;
		}

		public PaletteNodeCollection CategorySource
		{
			get { return (PaletteNodeCollection)GetValue(CategorySourceProperty); }
			set { SetValue(CategorySourceProperty, value); }
		}

		public PaletteNodeCollection AllCategorySource
		{
			get { return (PaletteNodeCollection)GetValue(AllCategorySourceProperty); }
			set { SetValue(AllCategorySourceProperty, value); }
		}

		public PaletteNode SelectedCategory
		{
			get { return (PaletteNode)GetValue(SelectedCategoryProperty); }
			set { SetValue(SelectedCategoryProperty, value); }
		}

		/// <summary>
		/// Key under which the built tree is stored in TreesCache; the constructor gives it a
		/// default value.
		/// </summary>
		public string ItemDataType { get; set; }

		/// <summary>
		/// Comma-separated segment names: an item joins the tree only if its RefName contains
		/// "/segment/" for one of them.
		/// </summary>
		public string NodeRefName { get; set; }

		private string LibraryRootRefName = "LibraryRoot";
		/// <summary>
		/// Starts true so the first Loaded event builds the palette; set again when ItemsChanged
		/// arrives while unloaded.
		/// </summary>
		bool needUpdate = true;

		static BasePaletteContainer()
		{
			// Makes the control look up its default style by its own type instead of
			// ContentControl's.
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(BasePaletteContainer), new FrameworkPropertyMetadata(typeof(BasePaletteContainer)));
		}

		public BasePaletteContainer()
		{
			ItemDataType = "SelbeLia.View.ViewType";

			AllCategorySource = new PaletteNodeCollection();
			this.Loaded += ViewPaletteEditorLoaded;
			this.Unloaded += BasePaletteContainer_Unloaded;
			this.DataContextChanged += BasePaletteContainer_DataContextChanged;
		}

		/// <summary>
		/// Rebuilds immediately while loaded; otherwise defers the rebuild to the next Loaded
		/// event.
		/// </summary>
		private void BasePaletteContainer_ItemsChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
		{
			if (active)
				UpdatePalette();
			else
				needUpdate = true;
		}

		private string _prefixAdd;
		public string PrefixAdd
		{
			get { return _prefixAdd; }
			set { _prefixAdd = value; }
		}

		/// <summary>
		/// Returns the tree cached for ItemDataType, or builds one when the key is absent, then
		/// sorts the top-level nodes and hooks PropertyChanged. Returns null when DataContext is
		/// not a VisualInstance.
		/// </summary>
		private PaletteNodeCollection GetOrCreatePaletteNodeCollection()
		{
			PaletteNodeCollection collection = null;
			var visual = DataContext as VisualInstance;
			if (visual == null)
				return null;
			try
			{
				var cs = visual.ProjectInstance?.GetService<ProjectCacheService>();
				if (cs?.TreesCache != null && !cs.TreesCache.TryGetValue(ItemDataType, out collection))
				{
					collection = new PaletteNodeCollection();
					// Registered before it is filled, so the cache holds the same instance that
					// AddNode populates.
					cs.TreesCache.Add(ItemDataType, collection);

					if (!string.IsNullOrEmpty(NodeRefName))
					{
						var selectedNodesRv = NodeRefName.Split(',');
						// AddNode refills AllCategorySource with every folder node it creates.
						AllCategorySource?.Clear();
						if (AllItemsSource != null)
							foreach (var item in AllItemsSource)
							{
								if (item != null)
								{
									foreach (var selectedNodeRv in selectedNodesRv)
									{
										if (item.RefName != null)
										{
											var idx = item.RefName.IndexOf("/" + selectedNodeRv + "/", StringComparison.Ordinal);
											if (idx != -1)
											{
												// Example: RefName "/Lib/Palette/Group/Sub/Item"
												// with segment "Palette" gives a match at 4 and idx
												// 13. s1 is "Group/Sub/Item", s2 is "/Lib/Palette"
												// and folders are Group, Sub and Item.
												idx += selectedNodeRv.Length + 2;
												var s1 = item.RefName.Substring(idx, item.RefName.Length - idx);
												var s2 = item.RefName.Substring(0, idx - 1);
												var folders = s1.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
												AddNode(folders, 0, collection, collection, item.LibraryPrefix, item.DisplayLibraryPrefix, s2, item.FullPath);
											}
										}
									}
								}
							}
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are logged and the method carries on, sorting whatever part of the
				// tree was built.
				TimedTrace.WriteException(false, ex);
			}
			// Only the top-level nodes are reordered. Clearing and re-adding keeps the cached
			// instance rather than replacing it.
			var sorted = collection.OrderBy(SortFunc).ToArray();
			collection.Clear();
			foreach (var item in sorted)
				collection.Add(item);

			if (collection != null)
			{
				collection.PropertyChanged += Collection_PropertyChanged;
			}
			return collection;
		}

		/// <summary>
		/// The key is the first character code scaled by node kind. For example, group "B" gives
		/// 66, an item-backed "A" gives 65000 and an itemless "A" gives 65000000. Groups therefore
		/// come first, then item nodes, then itemless nodes, each ordered by first character only.
		/// </summary>
		private int SortFunc(PaletteNode c)
		{
			if (c.ItemInstance != null && c.ItemInstance.ItemType.Is(Core.Common.CommonItems.GroupItem))
				return c.DisplayName[0];
			if (c.ItemInstance != null)
			{

				return 1000 * c.DisplayName[0];
			}
			return 1000000 * c.DisplayName[0];
		}

		/// <summary>
		/// Walks the folders recursively, finding or creating one child node per segment and
		/// extending prefNode into that node's full path.
		/// </summary>
		private void AddNode(string[] folders, int idx, IPaletteNodeParent parent, PaletteNodeCollection collection, string libraryPrefix, string displayLibraryPrefix, string prefNode, string frn)
		{
			var visual = DataContext as VisualInstance;
			if (idx == 0 && !string.IsNullOrEmpty(libraryPrefix) && !StandartLibrariesRefNames.Contains(libraryPrefix))
			{
				var pref = string.Concat("/LibraryRoot/", libraryPrefix, PrefixAdd);
				// A library node matches when one of its FullRefName entries equals pref.
				var librPaletteNode = parent.ChildCollection.FirstOrDefault(c => c.FullRefName.Contains(pref));
				if (librPaletteNode == null)
				{
					ItemInstance childItem = null;
					if (visual != null)
						childItem = visual.ProjectInstance.RootItem.FindChildByRefName(pref);
					librPaletteNode = new PaletteNode(libraryPrefix, displayLibraryPrefix, pref, parent, collection, ItemDataType, true, childItem, pref);
					parent.ChildCollection.Add(librPaletteNode);
				}
				// Recurses at the same idx with null prefixes so the library branch is taken only
				// once.
				AddNode(folders, idx, librPaletteNode, collection, null, null, prefNode, frn);
				return;
			}
			// The last segment is the item itself, so it never becomes a node; in the example
			// above only Group and Sub become nodes.
			if (idx == folders.Length - 1) return;
			var nod = folders[idx];
			var childNode = parent.ChildCollection.FirstOrDefault(c => c.RefName == nod);
			if (childNode == null)
			{
				var check = new List<string>();
				// With PrefixAdd set, the path restarts from the parent's first FullRefName entry
				// instead of the path passed in.
				if (!string.IsNullOrEmpty(PrefixAdd) && parent is PaletteNode)
				{
					prefNode = ((PaletteNode)parent).FullRefName.FirstOrDefault();
					check.Remove(prefNode);
				}

				// Example: "/Lib/Palette" plus "/Group" gives "/Lib/Palette/Group", which is used
				// to find the matching project item.
				prefNode += "/" + nod;
				ItemInstance childItem = null;
				if (visual != null)
					childItem = visual.ProjectInstance.RootItem.FindChildByRefName(prefNode);
				// Falls back to the parent node's item children, matched by segment name.
				if (childItem == null)
				{
					var i = parent as PaletteNode;
					if (i != null)
					{
						var itemInstance = i.ItemInstance;
						if (itemInstance != null)
							childItem = itemInstance.OrderedChilds.FirstOrDefault(c => c.RefName == nod);
					}
				}
				// Shows the project item's display name when one was found, otherwise the raw
				// segment.
				childNode = new PaletteNode(nod, childItem?.DisplayName ?? nod, prefNode, parent, collection, ItemDataType, true, childItem, frn);
				AllCategorySource.Add(childNode);
				parent.ChildCollection.Add(childNode);

				foreach (var r in check)
				{
					if (!childNode.FullRefName.Contains(r))
						childNode.FullRefName.Add(r);
				}
			}
			else
			{
				// An existing node reached through another path records that path too, so one node
				// can carry several full ref names.
				prefNode += "/" + nod;
				if (!childNode.FullRefName.Contains(prefNode))
					childNode.FullRefName.Add(prefNode);
			}
			AddNode(folders, ++idx, childNode, collection, libraryPrefix, displayLibraryPrefix, prefNode, frn);
		}

		/// <summary>
		/// Mirrors the collection's SelectedNode into SelectedCategory, which in turn runs the
		/// coercion and the IsSelected update.
		/// </summary>
		private void Collection_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "SelectedNode")
			{
				SelectedCategory = ((PaletteNodeCollection)sender).SelectedNode;
			}
		}

		private void BasePaletteContainer_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The handler detaches itself, so only the first DataContext change subscribes to
			// ItemsChanged.
			this.DataContextChanged -= BasePaletteContainer_DataContextChanged;
			var visual = DataContext as VisualInstance;
			if (visual != null)
				visual.ProjectInstance.GetService<ProjectCacheService>().ItemsChanged += BasePaletteContainer_ItemsChanged;
		}

		/// <summary>
		/// Removes the cached tree so that GetOrCreatePaletteNodeCollection rebuilds it, and
		/// unhooks the old collection first.
		/// </summary>
		public void UpdatePalette()
		{
			needUpdate = false;
			string prevSelectedRefName = null;
			if (SelectedCategory != null)
			{
				prevSelectedRefName = SelectedCategory.RefName;
			}
			PaletteNodeCollection collection = null;
			var visual = DataContext as VisualInstance;
			if (visual != null)
			{
				var cs = visual.ProjectInstance.GetService<ProjectCacheService>();
				if (cs.TreesCache.TryGetValue(ItemDataType, out collection))
				{
					collection.PropertyChanged -= Collection_PropertyChanged;
					cs.TreesCache.Remove(ItemDataType);
				}

				CategorySource = GetOrCreatePaletteNodeCollection();
				if (!string.IsNullOrEmpty(prevSelectedRefName))
				{
					// Only top-level nodes are searched. A previously selected nested node yields
					// null, and selection then falls back to the first node.
					SelectedCategory = CategorySource.FirstOrDefault(c => c.RefName == prevSelectedRefName);
				}
				if (SelectedCategory == null)
				{
					SelectedCategory = CategorySource.FirstOrDefault();
				}
			}
		}

		/// <summary>
		/// Set on Loaded and cleared on Unloaded, so ItemsChanged can choose between rebuilding now
		/// and deferring.
		/// </summary>
		private bool active;
		private void BasePaletteContainer_Unloaded(object sender, RoutedEventArgs e)
		{
			active = false;
		}

		private void ViewPaletteEditorLoaded(object sender, RoutedEventArgs e)
		{
			active = true;
			if (needUpdate)
				UpdatePalette();
		}

		/// <summary>
		/// Relies on DataContext still being the VisualInstance in order to reach the service and
		/// unhook both subscriptions.
		/// </summary>
		public void Dispose()
		{
			var visual = DataContext as VisualInstance;
			var cs = visual?.ProjectInstance?.GetService<ProjectCacheService>();
			if (cs != null)
			{
				cs.ItemsChanged -= BasePaletteContainer_ItemsChanged;
				PaletteNodeCollection collection = null;
				if (cs.TreesCache.TryGetValue(ItemDataType, out collection))
				{
					collection.PropertyChanged -= Collection_PropertyChanged;
				}
			}
		}
	}
}
