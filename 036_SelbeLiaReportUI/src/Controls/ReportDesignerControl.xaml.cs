/*
 * Hosts a Stimulsoft WPF report designer for a ScadaReport loaded from a project item, and lets
 * users link dictionary columns and parameters to SCADA items by drag and drop. Initialize must
 * run first: it loads the report, adds the SelbeLia assembly reference, seeds a database for new
 * reports, then builds the designer once and subscribes to item, project and global
 * designer-saving events. Drops on the property grid or the dictionary tree go to AddColumns,
 * AddVariables or Reconnect; each of these records an undo step, refreshes the designer and sets
 * the modified flag. That flag decides whether Save runs on item actions, workspace changes and
 * Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Library;
using AlvaVio.Library.Property;
using SelbeLia.Report.Common;
using SelbeLia.Report.Common.Columns;
using SelbeLia.Report.Common.Databases;
using SelbeLia.Report.Common.Parameters;
using SelbeLia.Report.Common.Sources;
using SelbeLia.Report.Interfaces;
using Stimulsoft.Base.Localization;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Design;
using Stimulsoft.Report.WpfDesign;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;

namespace SelbeLia.Report.UI.Controls
{
	/// <summary>
	/// Interaction logic for ReportDesignerControl.xaml
	/// </summary>
	public partial class ReportDesignerControl : UserControl, IReportDesigner, IDisposable
	{
		/// <summary>
		/// Set by Initialize; its action manager gates Save, and its events trigger saves.
		/// </summary>
		private ItemInstance _item;
		private ScadaReport _report;
		/// <summary>
		/// Created once by InitDesigner; null before that and after Dispose.
		/// </summary>
		private StiWpfDesignerControl _designerControl;
		/// <summary>
		/// Cached from the designer's panels so that the drag handlers can read the grid's
		/// selection.
		/// </summary>
		private StiPropertyGrid _propertyControl;
		private StiWpfDictionaryControl _dictionaryControl;
		private TreeView _treeViewControl;

		public ReportDesignerControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Forwards to the loaded report, so it can only be used after Initialize has assigned
		/// _report.
		/// </summary>
		public bool IsModified
		{
			get { return _report.IsModified; }
			set { _report.IsModified = value; }
		}

		/// <summary>
		/// Digs through the properties panel's docking item to its content Grid and takes the first
		/// StiPropertyGrid; First throws if none exists, so this is read only after the designer is
		/// created.
		/// </summary>
		private StiPropertyGrid PropertyControl
		{
			get { return ((Grid)((StiWpfPanelService)StiWpfPropertiesPanelService.GetService(_designerControl))
				.DockingItem.Content)
				.Children.OfType<StiPropertyGrid>().First(); }
		}

		private StiWpfDictionaryControl DictionaryControl
		{
			get { return StiWpfDictionaryPanelService.GetService(_designerControl).DictionaryControl; }
		}

		private TreeView TreeViewControl
		{
			// The dictionary control's content Grid holds the TreeView whose nodes carry data
			// sources, columns and parameters in their Tag.
			get { return ((Grid)((ContentControl)DictionaryControl).Content).Children.OfType<TreeView>().First(); }
		}

		/// <summary>
		/// Exceptions are logged and swallowed, so a failed load leaves the control without
		/// designer content. A second call reloads _report, but InitDesigner returns early and the
		/// designer keeps the first report.
		/// </summary>
		public void Initialize(ItemInstance item)
		{
			try
			{
				_item = item;

				var isNew = false;
				_report = ReportHlp.Load(_item, out isNew);

				InitReport();

				// Only a newly created report gets a database seeded, and only after the assembly
				// reference is in place.
				if (isNew)
				{
					ReportHlp.InitDatabase(_report);
				}

				InitDesigner();
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(ex);
			}
		}

		private void InitReport()
		{
			// Exact, case-sensitive match; the assembly is appended only when absent, so repeated
			// calls add it once.
			if (_report.ReferencedAssemblies.Any(s => s == "SelbeLia.Report.dll"))
			{
				return;
			}

			var assemblies = _report.ReferencedAssemblies.ToList();
			assemblies.Add("SelbeLia.Report.dll");
			_report.ReferencedAssemblies = assemblies.ToArray();
		}

		private void InitDesigner()
		{
			if (_designerControl != null)
			{
				return;
			}

			// Tag = this lets OnSavingReportInDesigner tell this instance's saves apart, because
			// that event is global to all designers.
			_designerControl = new StiWpfDesignerControl(_report)
			{
				Tag = this,
				UseAliases = false,
				ShowMainMenu = false
			};
			// Inserted at index 0 so the designer's own merged dictionaries, which are searched
			// later-first, still win over these resources.
			_designerControl.Resources.MergedDictionaries.Insert(0, Resources);
			Content = _designerControl;

			_propertyControl = PropertyControl;
			_propertyControl.DragOver += PropertyControl_DragOver;
			_propertyControl.Drop += PropertyControl_Drop;

			_dictionaryControl = DictionaryControl;
			_dictionaryControl.DragOver += DictionaryControl_DragOver;
			// PreviewDrop tunnels, so this handler sees the drop before the dictionary's own drop
			// handling.
			_dictionaryControl.PreviewDrop += DictionaryControl_Drop;

			_treeViewControl = TreeViewControl;
			_treeViewControl.SelectedItemChanged += TreeViewControl_SelectedItemChanged;
			// ExpandedEvent bubbles, so one handler on the tree catches expansion of every nested
			// node.
			_treeViewControl.AddHandler(TreeViewItem.ExpandedEvent,
				new RoutedEventHandler(TreeViewControl_ItemExpanded));

			_item.ItemChanged += ItemInstance_ItemChanged;
			_item.ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
			// Static global event; Dispose removes this handler.
			StiOptions.Engine.GlobalEvents.SavingReportInDesigner += OnSavingReportInDesigner;
		}

		private void Save()
		{
			try
			{
				var actionManager = _item?.ActionManager;
				// A save is skipped with no action manager, or while an action runs that does not
				// allow project change events.
				if (actionManager == null ||
				    actionManager.ActionIsExecuting && !actionManager.AllowProjectChangeEventInAction)
				{
					return;
				}

				ReportHlp.Save(_report, _item);

				var designerConfigService =
					(StiDesignerConfigService)_designerControl.Services.GetService(typeof(StiDesignerConfigService));
				if (designerConfigService != null)
				{
					// The static flag is lowered only around this call, so the designer config is
					// written just here and stays blocked elsewhere.
					StiDesigner.DontSaveDesignerConfig = false;
					designerConfigService.Save();
					StiDesigner.DontSaveDesignerConfig = true;
				}

				// Clearing undo history after persisting means undo cannot step back past a save.
				_designerControl.UndoRedo.Clear();
				_designerControl.InvokeRefreshDesigner();
				IsModified = false;
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(false, ex);
			}
		}

		/// <summary>
		/// Recursively walks every node. Nodes tagged IConnectedToScada are styled: connected ones
		/// get the item's full name as tooltip and italic text, unconnected ones get the localized
		/// no-connection text and normal text. Other nodes are left as they are, but their children
		/// are still visited. The header is assumed to be a StackPanel whose second child is a
		/// TextBlock; otherwise the cast throws, and the tree handlers log the exception.
		/// </summary>
		private static void CheckConnectedItems(ItemCollection items)
		{
			foreach (TreeViewItem item in items)
			{
				var hasScadaConnect = item.Tag as IConnectedToScada;
				if (hasScadaConnect != null)
				{
					var scadaItem = hasScadaConnect.Item;
					if (scadaItem != null)
					{
						item.ToolTip = scadaItem.FullName;
						((TextBlock) ((StackPanel) item.Header).Children[1]).FontStyle = FontStyles.Italic;
					}
					else
					{
						item.ToolTip = StiLocalization.Get("SelbeLia", "NoConnection", false) ?? "Нет связи";
						((TextBlock) ((StackPanel) item.Header).Children[1]).FontStyle = FontStyles.Normal;
					}
				}

				CheckConnectedItems(item.Items);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Delete presses reaching this control are marked handled and never passed to the base
			// handler.
			if (e.Key == Key.Delete)
			{
				e.Handled = true;
				return;
			}
			base.OnKeyDown(e);
		}

		private void ItemInstance_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
		{
			// A pending edit is saved when the item reports an executed action.
			if (e.Action == NotifyItemChangedAction.ExecuteAction && IsModified)
			{
				Save();
			}
		}

		private void ProjectInstance_ProjectEvent(InstanceBase sender, NotifyProjectEventEventArgs e)
		{
			if (e.Action == NotifyProjectAction.WorkspaceItemChanged && IsModified)
			{
				Save();
			}
		}

		private void OnSavingReportInDesigner(object sender, StiSavingObjectEventArgs e)
		{
			// SaveAs, or a save from another designer instance (a different Tag), is flagged as
			// not processed here and left untouched.
			if (e.SaveAs || (sender as StiWpfDesignerControl)?.Tag != this)
			{
				e.Processed = false;
				return;
			}
			Save();
		}

		private void PropertyControl_DragOver(object sender, DragEventArgs e)
		{
			// Only the first selected object decides. A valid drag over a connectable column or
			// parameter shows Link; ScadaNotConnect types, an empty selection or other objects
			// show None.
			e.Handled = true;

			if (DragDropHlp.IsValidItem(e))
			{
				var selectedObjects = _propertyControl.SelectedObjects;
				if (selectedObjects == null || selectedObjects.Length < 1)
				{
					return;
				}
				var selectedObject = selectedObjects[0];
				if (selectedObject is StiDataColumn)
				{
					if (selectedObject is ScadaNotConnectColumn)
					{
						e.Effects = DragDropEffects.None;
						return;
					}
					e.Effects = DragDropEffects.Link;
					return;
				}
				if (selectedObject is StiDataParameter)
				{
					if (selectedObject is ScadaNotConnectParameter)
					{
						e.Effects = DragDropEffects.None;
						return;
					}
					e.Effects = DragDropEffects.Link;
					return;
				}
			}
			e.Effects = DragDropEffects.None;
		}

		/// <summary>
		/// Only one item is used, dragObject.Original.ItemInstance. Connected columns are
		/// reconnected in place; plain columns only when their source is a ScadaSourceBase;
		/// parameters only when they are ScadaConnectParameter.
		/// </summary>
		private void PropertyControl_Drop(object sender, DragEventArgs e)
		{
			var dragObject = DragDropHlp.GetValidObject(e);
			if (dragObject == null)
			{
				return;
			}

			var selectedObjects = _propertyControl.SelectedObjects;
			if (selectedObjects == null || selectedObjects.Length < 1)
			{
				return;
			}
			var selectedObject = selectedObjects[0];
			if (selectedObject != null)
			{
				var column = selectedObject as StiDataColumn;
				if (column != null)
				{
					var scadaColumnP = column as ScadaConnectColumn;
					if (scadaColumnP != null)
					{
						Reconnect(dragObject.Original.ItemInstance, scadaColumnP);
						return;
					}
					var columnP = column;
					if (columnP.DataSource is ScadaSourceBase)
					{
						Reconnect(dragObject.Original.ItemInstance, columnP);
					}
					return;
				}
				var parameter = selectedObject as ScadaConnectParameter;
				if (parameter != null)
				{
					var parameterP = parameter;
					Reconnect(dragObject.Original.ItemInstance, parameterP);
				}
			}
		}

		/// <summary>
		/// Hovering selects the node under the cursor. Over empty space the effect is Link without
		/// validating the data, because a drop there adds variables, and the drop handler validates
		/// instead.
		/// </summary>
		private static void DictionaryControl_DragOver(object sender, DragEventArgs e)
		{
			e.Handled = true;

			var treeViewItem = (e.OriginalSource as UIElement).FindAncestor<TreeViewItem>();
			if (treeViewItem != null)
			{
				treeViewItem.IsSelected = true;

				if (DragDropHlp.IsValidItem(e))
				{
					var tag = treeViewItem.Tag;
					if (tag is ScadaSourceBase)
					{
						e.Effects = DragDropEffects.Link;
						return;
					}
					if (tag is StiDataColumn)
					{
						if (tag is ScadaNotConnectColumn)
						{
							e.Effects = DragDropEffects.None;
							return;
						}
						e.Effects = DragDropEffects.Link;
						return;
					}
					if (tag is StiDataParameter)
					{
						if (tag is ScadaNotConnectParameter)
						{
							e.Effects = DragDropEffects.None;
							return;
						}
						e.Effects = DragDropEffects.Link;
						return;
					}
				}
			}
			else
			{
				e.Effects = DragDropEffects.Link;
				return;
			}
			e.Effects = DragDropEffects.None;
		}

		/// <summary>
		/// The data source check comes before the column check. Dropping on a source adds columns
		/// for all dragged items (Context); dropping on a column or a connected parameter
		/// reconnects the single original item. Any other node, or empty space, falls through to
		/// AddVariables.
		/// </summary>
		private void DictionaryControl_Drop(object sender, DragEventArgs e)
		{
			var dragObject = DragDropHlp.GetValidObject(e);
			if (dragObject == null)
			{
				return;
			}

			var treeViewItem = (e.OriginalSource as UIElement).FindAncestor<TreeViewItem>();
			if (treeViewItem != null)
			{
				var tag = treeViewItem.Tag;
				if (tag != null)
				{
					var dataSource = tag as StiDataSource;
					if (dataSource != null)
					{
						var dataSourceP = dataSource;
						AddColumns(dragObject.Context, dataSourceP);
						return;
					}
					var column = tag as StiDataColumn;
					if (column != null)
					{
						var scadaColumnP = column as ScadaConnectColumn;
						if (scadaColumnP != null)
						{
							Reconnect(dragObject.Original.ItemInstance, scadaColumnP);
							return;
						}
						var columnP = column;
						if (columnP.DataSource is ScadaSourceBase)
						{
							Reconnect(dragObject.Original.ItemInstance, columnP);
						}
						return;
					}
					var parameter = tag as ScadaConnectParameter;
					if (parameter != null)
					{
						var parameterP = parameter;
						Reconnect(dragObject.Original.ItemInstance, parameterP);
						return;
					}
				}
				AddVariables(dragObject.Context);
				return;
			}
			AddVariables(dragObject.Context);
		}

		private void TreeViewControl_ItemExpanded(object sender, RoutedEventArgs e)
		{
			try
			{
				// Styling starts from the first root node's children, so that root node itself is
				// never styled.
				if (_treeViewControl.Items.Count > 0)
				{
					CheckConnectedItems(((TreeViewItem)_treeViewControl.Items[0]).Items);
				}
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(false, ex);
			}
		}

		private void TreeViewControl_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			try
			{
				if (_treeViewControl.Items.Count > 0)
				{
					CheckConnectedItems(((TreeViewItem)_treeViewControl.Items[0]).Items);
				}
			}
			catch (Exception ex)
			{
				TimedTrace.WriteException(false, ex);
			}
		}

		/// <summary>
		/// Valid only after InitDesigner has cached the property grid.
		/// </summary>
		public void RefreshPropertyGrid()
		{
			_propertyControl.RefreshPropertyGrid();
		}

		/// <summary>
		/// Every existing ScadaVariableSource receives one column per item. For example, two
		/// sources and three items give six columns and two undo steps. With no such source, a
		/// database is initialized and its variable source is used.
		/// </summary>
		public void AddVariables(ItemInstance[] items)
		{
			var sources = _report.Dictionary.DataSources.OfType<ScadaVariableSource>().ToList();
			if (sources.Count > 0)
			{
				foreach (var source in sources)
				{
					AddColumns(items, source);
				}
			}
			else
			{
				ScadaVariableSource variableSource;
				ScadaProjectDatabase projectDatabase;
				ScadaArchiveSource archiveSource;
				ReportHlp.InitDatabase(_report, out projectDatabase, out variableSource, out archiveSource);
				AddColumns(items, variableSource);
			}
		}

		public void AddColumns(ItemInstance[] items, StiDataSource source)
		{
			// One undo snapshot is taken before any column is added, so undoing removes the whole
			// batch.
			_designerControl.UndoRedoSave("Создание колонок, связанных с переменными SelbeLia");

			foreach (var item in items)
			{
				var connectionInfo = ReportHlp.CreateConnectionInfo(item, source, true);

				StiDataColumn column;
				// The column class follows the source kind. Other sources get a plain
				// StiDataColumn whose name, in-source name and alias are all the display name,
				// with the item's type and ID.
				if (source is ScadaVariableSource)
				{
					column = new ScadaVariableConnectColumn(connectionInfo);
				}
				else if (source is ScadaArchiveSource)
				{
					column = new ScadaArchiveConnectColumn(connectionInfo);
				}
				else
				{
					column = new StiDataColumn(connectionInfo.DisplayName, connectionInfo.DisplayName,
						connectionInfo.DisplayName, ReportHlp.GetItemType(item), ReportHlp.GetItemID(item));
				}
				// Columns are appended, so dropping the same item twice creates two columns.
				source.Columns.Add(column);
			}

			_designerControl.InvokeRefreshDictionary();
			_designerControl.InvokeRefreshDesigner();

			IsModified = true;
		}

		public void Reconnect(ItemInstance item, StiDataColumn column)
		{
			_designerControl.UndoRedoSave("Изменение связи колонки с переменной SelbeLia");

			var columnP = column as ScadaConnectColumn;
			if (columnP != null)
			{
				// A null item disconnects the column instead of connecting it.
				if (item != null)
				{
					columnP.Connect(item);
				}
				else
				{
					columnP.Disconnect();
				}
			}
			else
			{
				// A plain column in a SCADA source is replaced by a connected column of the source's
				// kind (archive or variable). It keeps its NameInSource, Name and Alias.
				var connectionInfo = ReportHlp.CreateConnectionInfo(item, column.DataSource, false);
				StiDataColumn newColumn = column.DataSource is ScadaArchiveSource
					? new ScadaArchiveConnectColumn(connectionInfo) { NameInSource = column.NameInSource, Name = column.Name, Alias = column.Alias }
					: new ScadaVariableConnectColumn(column.NameInSource, column.Name, column.Alias, connectionInfo);

				// Replacement is by reference, so the new column takes the old one's position and
				// the column order is preserved; the collection is then cleared and refilled.
				var columns = column.DataSource.Columns.Cast<StiDataColumn>()
					.Select(c => c != column ? c : newColumn).ToArray();
				column.DataSource.Columns.Clear();
				column.DataSource.Columns.AddRange(columns);
			}

			_designerControl.InvokeRefreshDictionary();
			_designerControl.InvokeRefreshDesigner();

			IsModified = true;
		}

		public void Reconnect(ItemInstance item, StiDataParameter parameter)
		{
			_designerControl.UndoRedoSave("Изменение связи параметра с переменной SelbeLia");

			// A parameter that is not a ScadaConnectParameter is left unchanged, yet an undo step
			// is still recorded and the report is still marked modified.
			var parameterP = parameter as ScadaConnectParameter;
			if (parameterP != null)
			{
				if (item != null)
				{
					parameterP.Connect(item);
				}
				else
				{
					parameterP.Disconnect();
				}
			}

			_designerControl.InvokeRefreshDictionary();
			_designerControl.InvokeRefreshDesigner();

			IsModified = true;
		}

		public void Dispose()
		{
			// Handlers are detached first, so the save below cannot be re-entered through item or
			// global events.
			_item.ItemChanged -= ItemInstance_ItemChanged;
			_item.ProjectInstance.ProjectEvent -= ProjectInstance_ProjectEvent;
			StiOptions.Engine.GlobalEvents.SavingReportInDesigner -= OnSavingReportInDesigner;

			if (_designerControl != null)
			{
				// Pending edits are saved unless the item is being deleted; nulling the designer
				// makes a second Dispose skip this block.
				if (_report.IsModified && !_item.DeletingItem)
				{
					Save();
				}

				_designerControl.DisposeDesigner();
				_designerControl = null;
			}
		}
	}
}
