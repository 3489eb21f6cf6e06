/*
 * A WPF property-grid editor that shows the properties of the current selection, keeps the grid in
 * step with item changes, and lets wrapped property values act as drag sources and drop targets.
 * SetSelection takes NewSel and OldSel from the base class and wraps them into presenter objects
 * for the templated grid. It then unsubscribes from the old item instances and subscribes to the
 * new ones, so property, link and delete notifications come back into handlers that find matching
 * grid rows through UnwrapProp and ask them to refresh. A drag starts in OnPreviewMouseMove, which
 * packs instances into a DragDropObject. Drag enter stores those instances in _draggedInstance for
 * the later drag-over and drop handlers, which ask the target item's DropTargetService for drop
 * commands and run them inside an undo transaction. Grid is assigned only in OnApplyTemplate from
 * the PART_HOST template part and released in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.DragDrop;
using AlvaVio.Library;
using AlvaVio.Library.Property;
using Alvavio.PropertyGrid.Props;
using DragEventArgs = System.Windows.DragEventArgs;
using DragDropEffects = System.Windows.DragDropEffects;
using ItemDragEventArgs = AlvaVio.Framework.Core.Services.Item.DragDrop.DragEventArgs;
using DropTargetService = AlvaVio.Framework.Core.Services.Item.DragDrop.DropTargetService;

namespace AlvaVio.Framework.UI.Controls
{
    public class AlvavioProjectSettingsControl : BaseDelayUpdateEditor
    {
        /// <summary>
        /// Registered dependency property behind MouseOver; OnMouseEnter and OnMouseLeave toggle
        /// it, so templates and styles can bind to the hover state.
        /// </summary>
        public static DependencyProperty MouseOverProperty;
        /// <summary>
        /// Backing value for OnlyConnected; the setter also copies it to Grid.OnlyConnected.
        /// </summary>
        private bool _onlyConnected;
        private string _selectedNames;
        protected AlvavioStiPropertyGrid Grid;
        /// <summary>
        /// Instances carried by the current drag, taken from DragDropObject.Context on drag enter
        /// in properties mode and passed as Data to DropTargetService on drag over and drop; reset
        /// to null at each such drag enter and in Dispose.
        /// </summary>
        private ItemInstance[] _draggedInstance;

        static AlvavioProjectSettingsControl()
        {
            // Registered without metadata, so the property starts at the bool default, false.
            MouseOverProperty = DependencyProperty.Register("MouseOver", typeof(bool), typeof(AlvavioProjectSettingsControl));
            // Makes WPF look up this control's default style and template by its own type; that
            // template must supply a PART_HOST property grid for Grid to be set.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlvavioProjectSettingsControl), new FrameworkPropertyMetadata(typeof(AlvavioProjectSettingsControl)));

        }

        public AlvavioProjectSettingsControl()
        {
            // The handler marks the event handled, which suppresses the standard context menu over
            // the control.
            ContextMenuOpening += StiProjectSettingsControl_ContextMenuOpening;
            AllowDrop = true;
            // Preview (tunneling) drag events reach this control before the grid's inner elements
            // see the drag.
            PreviewDragEnter += DroppableVisualElementDragEnter;
            PreviewDragOver += DroppableVisualElementDragOver;
            PreviewDrop += DroppableVisualElementDrop;
            PreviewDragLeave += VisualElementDragLeave;
        }

        public string SelectedNames
        {
            get { return _selectedNames; }
            // SetSelection assigns this from SelectionService.SelectionName for array selections
            // and clears it to an empty string when there is no new selection; a single-object
            // selection leaves it unchanged.
            set
            {
                _selectedNames = value;
                NotifyPropertyChanged("SelectedNames");
            }
        }


        public bool OnlyConnected
        {
            get
            {
                return _onlyConnected;
            }
            // Order matters: the value is stored and pushed to the grid before UpdateConnected
            // reads OnlyConnected. Grid is used without a null check, so the template must already
            // be applied before this is set.
            set
            {
                _onlyConnected = value;
                Grid.OnlyConnected = value;

                UpdateConnected();

                NotifyPropertyChanged("OnlyConnected");
            }
        }

        /// <summary>
        /// No field of its own: the text lives in Grid.FilterText, so reading or writing it also
        /// needs the template applied.
        /// </summary>
        public string FilterText
        {
            get { return Grid.FilterText; }
            set
            {
                Grid.FilterText = value;
                NotifyPropertyChanged("FilterText");
            }
        }

        public bool MouseOver
        {
            get { return (bool)GetValue(MouseOverProperty); }
            set { SetValue(MouseOverProperty, value); }
        }

        /// <summary>
        /// A second call returns at once. SelectedItem is read to unsubscribe from its instances,
        /// either a collection of presenter objects or a single one, before it is cleared; the grid
        /// is then disposed and the drag state dropped before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            if (Disposed)
                return;
            BindingOperations.ClearAllBindings(this);
            if (SelectedItem is IEnumerable)
            {
                foreach (PropertiesPresenterObject obj in ((IEnumerable)SelectedItem).OfType<PropertiesPresenterObject>())
                {
                    Unsubcribe((ItemInstance)obj.PropertiesPresenterService?.Instance);
                }
            }
            else if (SelectedItem is PropertiesPresenterObject)
            {
                Unsubcribe((ItemInstance)((PropertiesPresenterObject)SelectedItem).PropertiesPresenterService?.Instance);
            }
            Grid?.Dispose();
            Grid = null;
            SelectedItem = null;
            _draggedInstance = null;
            base.Dispose();
        }


        /// <summary>
        /// Runs only when OnlyConnected is true and the grid is in properties mode; otherwise the
        /// rows' Connected flags stay as they were.
        /// </summary>
        private void UpdateConnected()
        {
            if (OnlyConnected && Grid != null && Grid.IsProperties)
            {
                EnumerateProperties(Grid.Properties, SetConnected);

            }
        }

        /// <summary>
        /// A row counts as connected only when its value is an AlvavioWrappedPropertyValue whose
        /// first Ins element or first Outs element is non-null. Example: Ins empty and Outs holding
        /// one link gives true; a row with any other value type gives false.
        /// </summary>
        private void SetConnected(AlvavioPropertyGridItem prop)
        {
            AlvavioWrappedPropertyValue val = null;
            if (prop is AlvavioPropertyGridProperty pgp)
            {
                val = pgp.Value as AlvavioWrappedPropertyValue;
            }
            if (val != null)
            {
                if (val.Ins.FirstOrDefault() == null && val.Outs.FirstOrDefault() == null)
                {
                    prop.Connected = false;
                    return;
                }
                prop.Connected = true;
                return;
            }
            prop.Connected = false;
        }

        /// <summary>
        /// Depth-first walk: the children of a composite item are visited before the composite
        /// itself, and the action is applied to composite and category rows as well as plain
        /// properties.
        /// </summary>
        private void EnumerateProperties(System.Collections.ObjectModel.ObservableCollection<AlvavioPropertyGridItem> props, Action<AlvavioPropertyGridItem> act)
        {
            foreach (AlvavioPropertyGridItem prop in props)
            {
                if (prop is AlvavioPropertyGridCompositeItem)
                {
                    EnumerateProperties(((AlvavioPropertyGridCompositeItem)prop).Items, act);
                }
                act(prop);
            }
        }

        /// <summary>
        /// Marking the event handled stops the default context menu from opening anywhere over this
        /// control.
        /// </summary>
        private void StiProjectSettingsControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            e.Handled = true;
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Grid stays null when the template has no PART_HOST part or that part is of another
            // type.
            Grid = GetTemplateChild("PART_HOST") as AlvavioStiPropertyGrid;
            if (Grid != null)
            {
                Grid.Resources.MergedDictionaries.Clear();
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            MouseOver = true;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            MouseOver = false;
            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Every value, including null, is wrapped in a new AlvavioPropertiesPresenterObject.
        /// </summary>
        private static object GetDisplayValue(object v)
        {
            return new AlvavioPropertiesPresenterObject(v);
        }

        private static object[] GetSelectedObjects(IEnumerable<object> list)
        {
            IEnumerable<object> source = list.Select(GetDisplayValue).Where((x => x != null));
            return source.ToArray();
        }

        private static object GetSelectedObject(object obj)
        {
            return GetDisplayValue(obj);
        }

        /// <summary>
        /// Returns true, meaning skip the update, when selection is denied, the host service is
        /// missing or disposed, the settings panel is hidden, or libraries are refreshing.
        /// ChildItemPropertyChanged also checks it before refreshing rows.
        /// </summary>
        protected override bool SkipTPerformance()
        {
            if (DenySelect)
                return true;
            var service = HostService;
            if (service == null)
                return true;
            if (service.Disposed)
                return true;
            if (!service.PanelSettings.IsSettingsPanelVisible)
                return true;
            if (CommonSettings.IsLibrariesRefreshing)
                return true;
            return false;
        }

        /// <summary>
        /// The array case drops null entries, and an empty array leaves the grid's objects as they
        /// are; any other value is shown as a single object. Subscriptions are then moved from the
        /// OldSel instances to the NewSel instances. The subscription steps read the raw NewSel and
        /// OldSel items, not the wrapped display objects.
        /// </summary>
        protected override void SetSelection()
        {
            try
            {
                var newSelArr = NewSel as object[];
                if (newSelArr != null)
                {
                    if (newSelArr.Length != 0)
                    {
                        var newselection = newSelArr.Where((o => o != null)).ToList();
                        object[] selected = GetSelectedObjects(newselection);
                        bool keepSelection = false;
                        // While the grid is not in properties mode and already shows objects, a
                        // new selection that contains an item lying under a
                        // "SelbeLia.View.Event" item leaves the grid's objects unchanged.
                        if (Grid != null && !Grid.IsProperties && selected != null && Grid.SelectedObjects != null
                            && Grid.Properties != null && Grid.Properties.Count > 0)
                        {
                            foreach (var value in selected.OfType<AlvavioPropertiesPresenterObject>())
                            {
                                // The presenter service is cast directly to ItemService; a service
                                // of another type throws, and the catch below abandons the rest of
                                // the update.
                                ItemInstance instance = ((ItemService)value.PropertiesObject.PropertiesPresenterService)?.ItemInstance;
                                ItemType e = TypesManager.Instance.GetItemType("SelbeLia.View.Event");
                                if (instance?.FindParent(e, false) != null)
                                {
                                    keepSelection = true;
                                    break;
                                }
                            }
                        }
                        if (!keepSelection)
                        {
                            if (Grid != null)
                            {
                                Grid.SelectedObjects = selected;
                            }
                            // Connected flags are recomputed after the grid rebuilds its rows for
                            // the new objects.
                            UpdateConnected();
                        }
                    }
                }
                else
                {
                    if (Grid != null)
                    {
                        Grid.SelectedObject = GetSelectedObject(NewSel);
                    }
                    UpdateConnected();
                }

                if (OldSel != null)
                {
                    var enumerable = OldSel as IEnumerable;
                    if (enumerable != null)
                    {
                        foreach (var value in enumerable.OfType<PropertiesPresenterObject>())
                        {
                            Unsubcribe((ItemInstance)value.PropertiesPresenterService?.Instance);
                        }
                    }
                    else
                    {
                        var pr = OldSel as PropertiesPresenterObject;
                        var instance2 = pr?.PropertiesPresenterService?.Instance as ItemInstance;
                        if (instance2 != null)
                        {
                            Unsubcribe(instance2);
                        }
                    }
                }

                if (NewSel != null)
                {
                    var enumerable = NewSel as IEnumerable;
                    if (enumerable != null)
                    {
                        // Only raw selection items that are PropertiesPresenterObject with an
                        // ItemInstance behind them are subscribed. SelectedNames is overwritten on
                        // each such item, so the last one's SelectionName is kept.
                        foreach (var value in enumerable.OfType<PropertiesPresenterObject>())
                        {
                            var item = value.PropertiesPresenterService?.Instance as ItemInstance;
                            if (item != null)
                            {
                                Subcribe(item);
                                var service = item.ProjectInstance.GetService<SelectionService>();
                                SelectedNames = service.SelectionName;
                            }
                        }
                    }
                    else if (NewSel is PropertiesPresenterObject)
                    {
                        var item = ((PropertiesPresenterObject)NewSel).PropertiesPresenterService?.Instance as ItemInstance;
                        if (item != null)
                        {
                            Subcribe(item);
                        }
                    }
                }
                else
                {
                    SelectedNames = "";
                }

            }
            catch
            {
                return;
            }
            finally
            {
                // NewSel and OldSel are always cleared, even after an exception.
                NewSel = null;
                OldSel = null;
            }
        }

        /// <summary>
        /// Reacts only to an Own link added to an item of type "SelbeLia.Var.ArrayField", and not
        /// while a recorded action for the item is in scope. Rows are matched against the item's
        /// RefName, and each match gets NotifyComplexItems.
        /// </summary>
        private void inst_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (e.IsRecordedActionInScope(e.Item))
                return;
            if (e.LinkType != CommonLinks.Own)
                return;
            if (e.Action != NotifyItemLinkChangedAction.AddLink)
                return;
            if (e.OtherItem.ItemType.TypeName != "SelbeLia.Var.ArrayField")
                return;
            var name = e.Item.RefName;
            var list = new List<AlvavioPropertyGridProperty>();
            // UnwrapProp fills the list with every visible row under the grid's categories, not
            // only matching ones, so the loop below does the matching by descriptor name.
            UnwrapProp(name, list, e.Item);
            foreach (var prop in list)
            {
                if (!prop.Visible)
                    continue;
                foreach (var pd in prop.Properties.OfType<AlvavioPropertyGridPropertyDescriptor>().Reverse())
                {
                    var alvavioWrappedPropertyDescriptor = pd.PropertyDescriptor as AlvavioWrappedPropertyDescriptor;
                    if (alvavioWrappedPropertyDescriptor != null)
                    {
                        var wrap = alvavioWrappedPropertyDescriptor.Wrap;
                        var us = wrap.UnwrapDescName();
                        if (us == name)
                        {
                            var uiservice = SystemServices.Instance.GetService<IUIService>();
                            // The refresh is queued through IUIService.LazyInvoke instead of
                            // running here; if no UI service is registered, nothing is queued.
                            uiservice?.LazyInvoke(() => wrap.NotifyComplexItems());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subcribe and Unsubcribe attach and detach the same four handlers, and both ignore null.
        /// C# event += adds a handler again on each call, so an instance subscribed twice needs two
        /// Unsubcribe calls.
        /// </summary>
        private void Subcribe(ItemInstance inst)
        {
            if (inst == null)
                return;
            inst.ChildItemPropertyChanged += StiProjectSettingsControl_ChildItemPropertyChanged;
            inst.ItemPropertyChanged += v_ItemPropertyChanged;
            inst.ItemChanged += StiProjectSettingsControl_ItemChanged;
            inst.ChildItemLinkChanged += inst_ChildItemLinkChanged;
        }

        private void Unsubcribe(ItemInstance inst)
        {
            if (inst == null)
                return;
            inst.ChildItemPropertyChanged -= StiProjectSettingsControl_ChildItemPropertyChanged;
            inst.ItemPropertyChanged -= v_ItemPropertyChanged;
            inst.ItemChanged -= StiProjectSettingsControl_ItemChanged;
            inst.ChildItemLinkChanged -= inst_ChildItemLinkChanged;
        }

        /// <summary>
        /// On Deleted, only the item carried in the event is unsubscribed.
        /// </summary>
        private void StiProjectSettingsControl_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyItemChangedAction.Deleted:
                    Unsubcribe(e.Item);
                    return;
            }
        }

        /// <summary>
        /// A drag starts when either button is pressed over a StiLightTextBlock whose row holds a
        /// wrapped value with an Instance. DragService.DragExecuting is set for the whole drag, so
        /// further mouse moves during the drag return at once.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            if (DragService.DragExecuting)
                return;
            if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                var source = e.OriginalSource as StiLightTextBlock;
                var item = source?.DataContext as AlvavioPropertyGridProperty;
                var val = item?.Value as AlvavioWrappedPropertyValue;
                if (val?.Instance != null)
                {
                    var descriptor = val.GetConditionalDescriptor();
                    // A transaction is opened only when the value has a conditional descriptor,
                    // because only then can a local item be created for the drag.
                    using (var transaction = ConditionalTransactionHelper.CreateTransactionIf(val.Instance.ProjectInstance.ActionManager, descriptor != null,
                        "Создание локального подкрепляющего параметра в дереве для оптимизируемого контрола"))
                    {
                        ItemInstance[] arr;
                        bool isBackedUpLocally = false;
                        if (descriptor != null)
                        {
                            isBackedUpLocally = descriptor.IsBackedUpLocally;
                            // With a descriptor, the dragged item is the descriptor's local item,
                            // fetched or created here, instead of the value's own instance.
                            arr = new[] { descriptor.GetOrCreateLocalItem() };
                        }
                        else
                        {
                            arr = new[] { val.Instance };
                        }

                        DragService.DragExecuting = true;
                        var obj = new DragDropObject() { Context = arr };
                        var service = val.Instance.ProjectInstance.GetService<SelectionService>();
                        // The current visual selection is saved here and restored after the drag.
                        var visSel = service.CurrentVisualSelection.ToArray();
                        DragService.LeftButtonDrag = Mouse.LeftButton == MouseButtonState.Pressed;
                        DragService.RightButtonDrag = Mouse.RightButton == MouseButtonState.Pressed;
                        // For a right-button drag whose transaction has recorded exactly one
                        // action and whose descriptor was not already backed up locally, the drop
                        // side gets a callback to obtain the local item itself.
                        if (DragService.RightButtonDrag && descriptor != null && !isBackedUpLocally && transaction.AccumulatingAction.Count == 1)
                        {
                            obj.GetOrCreateConditionalItem = () => descriptor.GetOrCreateLocalItem();
                        }
                        // DoDragDrop runs a modal loop and returns only after the drop or cancel,
                        // so every step below runs after the target has handled the drop.
                        DragDrop.DoDragDrop(source, obj, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
                        service.SetCurrentVisuals(visSel, global::System.ComponentModel.Design.SelectionTypes.Replace, false);
                        val.NotifyInsOuts();
                        DragService.DragExecuting = false;
                        // If the transaction recorded a single action and the descriptor was not
                        // backed up locally beforehand, that action is rolled back; otherwise
                        // everything recorded is committed.
                        if (transaction.AccumulatingAction != null)
                        {
                            if (transaction.AccumulatingAction.Count == 1 && !isBackedUpLocally)
                            {
                                transaction.Rollback();
                            }
                            else
                            {
                                transaction.Commit();
                            }
                        }
                        // Runs whether the transaction was committed or rolled back.
                        descriptor?.RefreshServiceItemProperties();
                    }
                }
            }
        }

        public void VisualElementDragLeave(object sender, DragEventArgs e)
        {
            if (Grid != null)
            {
                if (Grid.IsProperties)
                    return;
            }
        }

        /// <summary>
        /// Only handled in properties mode, or while no grid is set. The effect starts at None
        /// until DragOver decides. When the drag began outside this control, DragExecuting is false
        /// and the pressed buttons are recorded here for the drop step.
        /// </summary>
        public void DroppableVisualElementDragEnter(object sender, DragEventArgs e)
        {
            if (Grid != null)
            {
                if (!Grid.IsProperties)
                    return;
            }
            _draggedInstance = null;
            e.Effects = DragDropEffects.None;
            if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                return;

            DragDropObject obj = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;
            if (obj == null)
                return;
            _draggedInstance = obj.Context;
            if (!DragService.DragExecuting)
            {
                DragService.LeftButtonDrag = Mouse.LeftButton == MouseButtonState.Pressed;
                DragService.RightButtonDrag = Mouse.RightButton == MouseButtonState.Pressed;
            }

        }

        /// <summary>
        /// Like drag enter, this is handled only in properties mode. The dragged data object is
        /// disposed if it supports it. Every way out before the transaction marks the event
        /// handled, so the drop goes no further.
        /// </summary>
        public void DroppableVisualElementDrop(object sender, DragEventArgs e)
        {
            if (Grid != null)
            {
                if (!Grid.IsProperties)
                    return;
            }
            if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                return;
            object obj = e.Data.GetData(typeof(DragDropObject));
            if (obj is IDisposable disposable)
            {
                disposable.Dispose();
            }
            if (!(e.OriginalSource is FrameworkElement element))
            {
                e.Handled = true;
                return;
            }
            if (!(element.DataContext is AlvavioPropertyGridProperty item))
            {
                e.Handled = true;
                return;
            }
            if (item.Values == null)
            {
                e.Handled = true;
                return;
            }
            // The action manager of the first wrapped value's instance is used for the whole drop,
            // including values that belong to other instances.
            AlvavioWrappedPropertyValue val = ((List<object>)item.Values).FirstOrDefault(x => x is AlvavioWrappedPropertyValue) as AlvavioWrappedPropertyValue;
            var instance = val?.Instance;
            var aManager = instance?.ActionManager;
            if (aManager == null)
            {
                e.Handled = true;
                return;
            }
            // Each wrapped value on the row maps to drag arguments aimed at the descriptor's local
            // item when the descriptor supports drops, or else at the value's own instance. Values
            // with no target get their ins and outs refreshed and map to null.
            var continfo = ((List<object>)item.Values).OfType<AlvavioWrappedPropertyValue>().ToDictionary(
                x => x,
                x =>
                {
                    var isdp = ((WrappedPropertyDescriptor)x.Descriptor.PropDesc).PropDesc as ISupportDropDescriptor;
                    if (isdp == null && x.Instance == null)
                    {
                        x.NotifyInsOuts();
                        return null;
                    }
                    var itemt = isdp != null ? isdp.GetOrCreateLocalItem() : x.Instance;
                    if (itemt == null)
                    {
                        x.NotifyInsOuts();
                        return null;
                    }
                    return new ItemDragEventArgs()
                    {
                        Data = _draggedInstance,
                        Item = itemt
                    };
                });

            // The transaction is opened only when no mapped entry already lists more than one
            // command; null entries and null command lists are skipped. Example: entries with 1
            // command and none at all give true.
            var preProcess = continfo.Values.Where(x => x?.Commands != null).FirstOrDefault(x => x.Commands.Count > 1) == null;

            using (var transaction = ConditionalTransactionHelper.CreateTransactionIf(aManager, preProcess, AlvaVio.Framework.UI.Properties.Resources.Перенесеие_элемента_элементов_путем_drag_drop))
            {
                foreach (var kvp in continfo)
                {
                    if (kvp.Value == null)
                        continue;
                    var notificationSelectionService = kvp.Value.Item?.ProjectInstance.GetService<SelectionService>();

                    // Entries whose target item has no DropTargetService only refresh their ins
                    // and outs.
                    var dt = kvp.Value.Item?.GetService<DropTargetService>();
                    if (dt == null)
                    {
                        kvp.Key.NotifyInsOuts();
                        continue;
                    }

                    // OnDragOver fills Commands for this entry, and the lowest Order is chosen as
                    // the default.
                    dt.OnDragOver(sender, kvp.Value);
                    var firstOrDefault = kvp.Value.Commands.OrderBy(x => x.Command.Order).FirstOrDefault();
                    if (kvp.Value.Commands.Count == 0)
                    {
                        // An entry with no commands ends the whole drop here, so later entries are
                        // skipped and neither the commit nor the final Handled is reached.
                        return;
                    }
                    // With several commands, the left button takes the default context command
                    // (the visual drop target's: the lowest Order).
                    // The right button opens a menu and ends the drop; the chosen command then
                    // runs from the menu click, after this method and its transaction have
                    // finished.
                    if (kvp.Value.Commands.Count > 1)
                    {
                        if (Mouse.LeftButton == MouseButtonState.Pressed)
                        {
                            firstOrDefault = kvp.Value.Commands.OrderBy(c => c.Command.Order).FirstOrDefault();
                        }
                        else if (Mouse.RightButton == MouseButtonState.Pressed)
                        {
                            var contextMenu = new ContextMenu();
                            foreach (var dropCommand in kvp.Value.Commands.OrderBy(c => c.Command.Order))
                            {
                                var itemmenu = new MenuItem { Header = dropCommand.Command.DisplayName, Tag = dropCommand };
                                // The handler reads the command back from the menu item's Tag and,
                                // if the target item still exists, runs it and then clears the
                                // selected-properties notification.
                                itemmenu.Click += (b, c) =>
                                {
                                    var dc = (DropCommand)itemmenu.Tag;
                                    if (kvp.Value.Item != null)
                                    {
                                        var result = ItemCommandsPresenterService.ExecuteCommand(dc.Processor, dc.Command.CommandName, dc.Parameter) as IEnumerable<ItemInstance>;
                                        notificationSelectionService?.NotifySelectedProperties(null);
                                    }
                                };
                                contextMenu.Items.Add(itemmenu);
                            }
                            contextMenu.IsOpen = true;
                            return;
                        }
                    }
                    // Runs the chosen command on its processor with its parameter, then clears the
                    // selected-properties notification so property views refresh.
                    if (firstOrDefault != null)
                    {
                        if (kvp.Value.Item != null)
                        {
                            var result = ItemCommandsPresenterService.ExecuteCommand(firstOrDefault.Processor, firstOrDefault.Command.CommandName, firstOrDefault.Parameter) as IEnumerable<ItemInstance>;
                            notificationSelectionService?.NotifySelectedProperties(null);
                        }
                    }
                    kvp.Key.NotifyInsOuts();
                }
                // All entries are committed together as one undoable step.
                transaction.Commit();
            }
            e.Handled = true;
        }

        /// <summary>
        /// The effect is Link only when the row is writable, holds a wrapped value with an
        /// Instance, and that instance's DropTargetService offers at least one command for the
        /// dragged instances; otherwise it stays None. In properties mode the event is always
        /// marked handled.
        /// </summary>
        public void DroppableVisualElementDragOver(object sender, DragEventArgs e)
        {
            if (Grid != null)
            {
                if (!Grid.IsProperties)
                    return;
            }
            e.Effects = DragDropEffects.None;
            FrameworkElement element = e.OriginalSource as FrameworkElement;
            AlvavioPropertyGridProperty item = element?.DataContext as AlvavioPropertyGridProperty;

            if (item != null)
            {
                if (!item.IsReadOnly)
                {
                    AlvavioWrappedPropertyValue val = item.Value as AlvavioWrappedPropertyValue;
                    if (val?.Instance != null)
                    {
                        var dt = val.Instance.GetService<DropTargetService>();
                        if (dt != null)
                        {
                            ItemDragEventArgs info = new ItemDragEventArgs() { Data = _draggedInstance, Item = val.Instance };
                            dt.OnDragOver(sender, info);
                            if (info.Commands.Count > 0)
                            {
                                e.Effects = DragDropEffects.Link;
                            }
                        }
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Changes on child items are refreshed only when SkipTPerformance allows it; changes on
        /// the subscribed item itself go straight to v_ItemPropertyChanged.
        /// </summary>
        private void StiProjectSettingsControl_ChildItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (SkipTPerformance())
                return;
            v_ItemPropertyChanged(sender, e);
        }

        /// <summary>
        /// Refreshes grid rows for one changed property, but only in properties mode.
        /// Sibling-index, display-name, shift and untyped changes are ignored. A missing e.Item
        /// makes the selection lookup return early for recorded set-property changes.
        /// </summary>
        private void v_ItemPropertyChanged(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            try
            {
                if (e.PropertyType == CommonProperties.SiblingIndex)
                    return;
                // Inside a recorded action, a property set on an item that is currently selected
                // is ignored. A change on any other item goes through.
                if (e.IsRecordedActionInScope(e.Item) && e.Action == NotifyItemPropertyChangedAction.SetProperty)
                {
                    var selectionService = e.Item?.ProjectInstance.GetService<SelectionService>();
                    if (selectionService == null)
                        return;
                    if (selectionService.CurrentSelection.Any((v => v == e.Item)))
                        return;
                }
                if (e.PropertyType == CommonProperties.ExtendedDisplayName)
                    return;
                if (e.PropertyType == DesignerProperties.HorizontalShift)
                    return;
                if (e.PropertyType == DesignerProperties.VerticalShift)
                    return;
                if (e.PropertyType == null)
                    return;
                if (Grid != null)
                {
                    if (Grid.IsProperties)
                    {
                        // The name to match is the item's RefName, or else the property type's
                        // name. Example: RefName "X" with no row whose value unwraps to "X" falls
                        // back to PropertyType.TypeName.
                        string descname;
                        if (e.Item?.RefName == null)
                        {
                            descname = e.PropertyType.TypeName;

                        }
                        else
                        {
                            descname = e.Item.RefName;
                        }
                        var props = new List<AlvavioPropertyGridProperty>();
                        var prprop = UnwrapProp(descname, props, e.Item);
                        if (prprop == null && e.PropertyType != null)
                        {
                            descname = e.PropertyType.TypeName;
                        }

                        // Every visible collected row is checked, and each descriptor whose
                        // unwrapped name matches gets NotifyValue; more than one row can match.
                        foreach (var prop in props)
                        {
                            if (!prop.Visible)
                                continue;
                            foreach (var pd in prop.Properties.OfType<AlvavioPropertyGridPropertyDescriptor>().Reverse())
                            {
                                var wrap = ((AlvavioWrappedPropertyDescriptor)pd.PropertyDescriptor).Wrap;
                                var us = wrap.UnwrapDescName();
                                if (us == descname)
                                {
                                    wrap.NotifyValue();
                                }
                            }
                        }
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged through TimedTrace and not rethrown, so a failing refresh does
                // not break the code that raised the event.
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Appends to prs without clearing it: only visible property rows that sit directly under a
        /// top-level category are collected. Returns the first collected row whose wrapped value
        /// unwraps to name, or null. Grid must be set.
        /// </summary>
        public AlvavioPropertyGridProperty UnwrapProp(string name, List<AlvavioPropertyGridProperty> prs, ItemInstance inst)
        {
            foreach (var prg in Grid.Properties.OfType<AlvavioPropertyGridCategoryProperty>())
            {
                prs.AddRange(((AlvavioPropertyGridCompositeItem)prg).Items.OfType<AlvavioPropertyGridProperty>().Where(c => c.Visible));
            }
            var ret = prs.Where(c => c.Value is AlvavioWrappedPropertyValue).FirstOrDefault(c => ((AlvavioWrappedPropertyValue)c.Value).UnwrapDescName() == name);
            return ret;
        }
    }
}
