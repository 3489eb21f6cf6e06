/*
 * Shows the properties of the selected project item instances in a property grid that comes from
 * the control template, and lets property rows be dragged onto other property rows. Selection
 * changes are not applied at once: OnSelectedItemChanged records the pending old and new values
 * and schedules SetSelection through the UI service. SetSelection fills the grid, unsubscribes
 * from the old instances and subscribes to the new ones, whose change events then refresh matching
 * grid values. A drag started in OnPreviewMouseMove, or one coming from elsewhere, stores its
 * payload in DragEnter; DragOver and Drop read that payload and ask each target's
 * DropTargetService for commands to run. Most members need OnApplyTemplate to have set Grid first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Item.DragDrop;
using AlvaVio.Framework.Designer.Common;
using AlvaVio.Library.Property;
using Stimulsoft.Base;
using Stimulsoft.Base.Localization;
using Stimulsoft.Report.WpfDesign;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet;
using AlvaVio.Framework.Core.Services.Item.PropertiesSet.Interfaces;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using DragEventArgs = System.Windows.DragEventArgs;

namespace AlvaVio.Framework.UI.Controls
{
    public class StiProjectSettingsControl : Control, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Changes to SelectedItem go through OnPropertyChanged to OnSelectedItemChanged, which
        /// puts off the grid update rather than doing it here.
        /// </summary>
        public static DependencyProperty SelectedItemProperty;
        public static DependencyProperty MouseOverProperty;

        /// <summary>
        /// Delay passed to LazyInvoke each time SetSelection is scheduled.
        /// </summary>
        const Int32 DelayUpdate = 100;

        /// <summary>
        /// Set once by Dispose; the property-changed callback and OnSelectedItemChanged check it
        /// and ignore changes after disposal.
        /// </summary>
        protected Boolean Disposed;
        private string _selectedNames;
        private bool _onlyConnected;
        private string _filterText;

        public string SelectedNames
        {
            get
            {
                return _selectedNames;
            }
            set
            {
                _selectedNames = value;
                NotifyPropertyChanged("SelectedNames");
            }
        }

        /// <summary>
        /// The field is written before UpdateConnected runs because UpdateConnected reads this
        /// getter. The setter also writes to Grid, so the template must already be applied.
        /// </summary>
        public bool OnlyConnected
        {
            get
            {
                return _onlyConnected;
            }
            set
            {
                _onlyConnected = value;
                Grid.OnlyConnected = value;
                UpdateConnected();
                NotifyPropertyChanged("OnlyConnected");
            }
        }

        /// <summary>
        /// There is no local state here: reads and writes go straight to Grid, so they need
        /// OnApplyTemplate to have found the grid part.
        /// </summary>
        public string FilterText
        {
            get
            {
                return Grid.FilterText;
            }
            set
            {
                Grid.FilterText = value;
                NotifyPropertyChanged("FilterText");
            }
        }

        static StiProjectSettingsControl()
        {

            // Both dependency properties share one callback, which acts only on SelectedItem.
            SelectedItemProperty = System.Windows.DependencyProperty.Register("SelectedItem", typeof(System.Object), typeof(AlvaVio.Framework.UI.Controls.StiProjectSettingsControl), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));
            MouseOverProperty = System.Windows.DependencyProperty.Register("MouseOver", typeof(Boolean), typeof(StiProjectSettingsControl), new PropertyMetadata(new PropertyChangedCallback(OnPropertyChanged)));

            // The default style is looked up by this type, so the template holding the PART_HOST
            // grid comes from the theme style keyed to it.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StiProjectSettingsControl), new FrameworkPropertyMetadata(typeof(StiProjectSettingsControl)));


        }

        public StiProjectSettingsControl()
        {

            this.Loaded += new RoutedEventHandler(StiProjectSettingsControl_Loaded);
            this.Unloaded += new RoutedEventHandler(StiProjectSettingsControl_Unloaded);
            this.ContextMenuOpening += new ContextMenuEventHandler(StiProjectSettingsControl_ContextMenuOpening);

            

this.AllowDrop = true;
            // Preview (tunnelling) drag events let this control see drags before the grid's child
            // elements handle them.
            this.PreviewDragEnter += new DragEventHandler(this.DroppableVisualElementDragEnter);
            this.PreviewDragOver += new DragEventHandler(DroppableVisualElementDragOver);
            this.PreviewDrop += new DragEventHandler(DroppableVisualElementDrop);



            
            this.PreviewDragLeave += new DragEventHandler(this.VisualElementDragLeave);
        }

        /// <summary>
        /// Connected flags are recomputed only while OnlyConnected is on and the grid is showing
        /// properties; otherwise they keep their last values.
        /// </summary>
        private void UpdateConnected()
        {

            if (OnlyConnected && Grid != null && Grid.IsProperties)
            {

                this.EnumerateProperties(Grid.Properties, SetConnected);
            }

        }


        /// <summary>
        /// A property counts as connected when its value is a WrappedStiValue with at least one
        /// entry in Ins or in Outs. For example, no Ins and one Out gives true. Every other item,
        /// including any that is not a StiProperty, gets false.
        /// </summary>
        void SetConnected(StiItem prop)
        {
            WrappedStiValue wrap_val = null;
            if (prop is StiProperty)
            {
                wrap_val = ((StiProperty)prop).Value as WrappedStiValue;
            }

            if (wrap_val != null)
            {
                if (wrap_val.Ins.FirstOrDefault() != null ||
                    wrap_val.Outs.FirstOrDefault() != null)
                {
                    prop.Connected = true;
                }
                else
                    prop.Connected = false;
            }
            else
                prop.Connected = false;

        }

        /// <summary>
        /// Walks depth first: the children of a composite item get the action before the composite
        /// item itself does.
        /// </summary>
        void EnumerateProperties(ObservableCollection<StiItem> props, Action<StiItem> act)
        {
            foreach (var prop in props)
            {
                if (prop is StiCompositeItem)
                {
                    EnumerateProperties(((StiCategoryProperty)prop).Items, act);
                }
                act(prop);
            }
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
        }

        /// <summary>
        /// True while DoDragDrop runs from OnPreviewMouseMove. It stops a second drag from starting
        /// and makes DragEnter keep the button flags recorded when the drag began.
        /// </summary>
        Boolean dragging = false;

        /// <summary>
        /// A drag begins when the left or right button is held over a StiLightTextBlock bound to a
        /// StiProperty whose wrapped value has an instance.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {

            if(dragging)
                return;


            if
            (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
            {
                StiLightTextBlock item_control = e.OriginalSource as StiLightTextBlock;
                if (item_control != null)
                {

                    var prop = item_control.DataContext as StiProperty;
                    if (prop != null)
                    {
                        var wrap_val = prop.Value as WrappedStiValue;

                        if (wrap_val != null && wrap_val.Instance != null)
                        {
                            // With a conditional descriptor the dragged item is a local item,
                            // fetched or created inside a transaction. Without one, the value's
                            // own instance is dragged and the transaction is only requested when
                            // the descriptor exists.
                            var conditionalDesr = wrap_val.GetConditionalDescriptor();
                            using (var transaction = ConditionalTransactionHelper.CreateTransactionIf(wrap_val.Instance.ProjectInstance.ActionManager,
                                conditionalDesr != null, Properties.Resources.Создание_локального_подкрепляющего_параметра_в_дереве_для_оптимизируемого_контрола))
                            {
                                bool wasLocalyBacked = false;

                                ItemInstance[] draggedInstance;
                                if (conditionalDesr != null)
                                {
                                    // Records whether local backing existed before this drag; if
                                    // it did, the transaction is rolled back below.
                                    wasLocalyBacked = conditionalDesr.IsBackedUpLocally;
                                    draggedInstance = new[] { conditionalDesr.GetOrCreateLocalItem() };
                                }
                                else
                                    draggedInstance = new[] { wrap_val.Instance };


                                dragging = true;

                                DragDropObject dragdrop = new DragDropObject { Context = draggedInstance  };

                                var selection = wrap_val.Instance.ProjectInstance.GetService<SelectionService>();
                                var prevSelection = selection.CurrentSelection.ToArray();
                                // The button flags are set before DoDragDrop because the drop
                                // handler reads them to choose between the default command and a
                                // context menu.
                                DragService.LeftButtonDrag = Mouse.LeftButton == MouseButtonState.Pressed;
                                DragService.RightButtonDrag = Mouse.RightButton == MouseButtonState.Pressed;
                                // DoDragDrop blocks until the drop or cancel, so the lines after
                                // it run once the whole drag is over.
                                DragDrop.DoDragDrop(item_control, dragdrop, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);

                                // Puts back the selection taken before the drag and refreshes the
                                // value's Ins and Outs to show any links the drop made.
                                selection.SetSelectedComponents(prevSelection);
                                wrap_val.NotifyInsOuts();
                                dragging = false;

                                // Commits only when exactly one action has accumulated and the
                                // local item did not exist before the drag. Every other outcome is
                                // rolled back.
                                if (transaction.AccumulatingAction != null && transaction.AccumulatingAction.Count == 1 && !wasLocalyBacked)
                                    transaction.Commit();
                                else
                                    transaction.Rollback();

                                // Refreshes the descriptor's service item properties so the grid
                                // shows either the committed local item or the rolled-back state.
                                if (conditionalDesr != null)
                                    conditionalDesr.RefreshServiceItemProperties();

                            }
                        }
                    }


                }
            }




        }
        /// <summary>
        /// Set by DragEnter from the DragDropObject's Context and read by DragOver and Drop as the
        /// dragged data. It is never cleared when a drag ends, so it keeps the last drag's value
        /// until the next DragEnter.
        /// </summary>
        ItemInstance[] _draggedInstance;

        public void VisualElementDragLeave(object sender, DragEventArgs e)
        {
            if (Grid != null)
            {
                if (Grid.IsProperties)
                {
                }
            }
        }
        /// <summary>
        /// Drags are ignored when the grid shows something other than properties; a null grid lets
        /// the handler go on. The payload and effects are reset before the data is checked, so an
        /// unrecognised drag leaves nothing stored.
        /// </summary>
        public void DroppableVisualElementDragEnter(object sender, DragEventArgs e)
        {

            if (Grid != null)
            {
                if (!Grid.IsProperties)
                {
                    return;
                }
            }


            _draggedInstance = null;

            e.Effects = DragDropEffects.None;


            if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                return;


            DragDropObject CU = e.Data.GetData(typeof(DragDropObject)) as DragDropObject;
            if (null == CU)
            {
                return;
            }
            _draggedInstance = CU.Context;

            // For a drag that did not start in this control, OnPreviewMouseMove did not record the
            // buttons, so they are recorded on entry.
            if (!dragging)
            {
                DragService.LeftButtonDrag = Mouse.LeftButton == MouseButtonState.Pressed;
                DragService.RightButtonDrag = Mouse.RightButton == MouseButtonState.Pressed;
            }
        }


        /// <summary>
        /// Resolves the row under the drop point and builds one target per wrapped value of that
        /// row. Each target's DropTargetService supplies commands, and the chosen command is run,
        /// mostly inside one transaction.
        /// </summary>
        public void DroppableVisualElementDrop(object sender, DragEventArgs e)
        {


            if (Grid != null)
            {
                if (!Grid.IsProperties)
                {
                    return;
                }
            }

            if (!e.Data.GetDataPresent(typeof(DragDropObject)))
                return;

            object RAW_CU = e.Data.GetData(typeof(DragDropObject));

            // The payload is disposed if it is disposable; after this point only _draggedInstance,
            // saved on DragEnter, is used as the dragged data.
            var dsp = RAW_CU as IDisposable;
            if(dsp != null)
                dsp.Dispose();

            // Each early exit marks the event handled so the grid does not also process the drop.
            FrameworkElement oso = e.OriginalSource as FrameworkElement;
            if (oso == null)
            {
                e.Handled = true;
                return;
            }


            StiProperty prop_cont = oso.DataContext as StiProperty;

            if (prop_cont == null)
            {
                e.Handled = true;
                return;
            }

            if (prop_cont.Values == null)
            {
                e.Handled = true;
                return;
            }
            // Values holds one entry per selected object; the first wrapped value supplies the
            // action manager that the transaction is bound to.
            var wrap_val = ((List<object>)prop_cont.Values).FirstOrDefault(x => x is WrappedStiValue) as WrappedStiValue;

            ItemInstance destInstance = wrap_val != null ? wrap_val.Instance : null;

            var bindTo = destInstance != null ? destInstance.ActionManager : null;

            if (bindTo == null)
            {
                e.Handled = true;
                return;
            }
                
            


            // Maps each wrapped value to the args for its drop target. The target is the
            // descriptor's local item when the descriptor supports drop, otherwise the value's
            // instance. Values with no target map to null after their Ins and Outs are refreshed.
            var kvp = ((List<object>)prop_cont.Values).Where(x => x is WrappedStiValue).Select(x => x as WrappedStiValue).
                Select(x => x).ToDictionary(x => x, x => {

                    var prop = ((AlvaVio.Library.Property.WrappedPropertyDescriptor)x.Descriptor.PropDesc).PropDesc as ISupportDropDescriptor;

                    if (prop == null && x.Instance == null)
                    {
                        x.NotifyInsOuts();
                        return null;
                    }
                    ItemInstance containedInstance = prop != null ? prop.GetOrCreateLocalItem() as ItemInstance : x.Instance;

                    if (containedInstance == null)
                    {
                        x.NotifyInsOuts();
                        return null;
                    }

                    var instEventArgs = new AlvaVio.Framework.Core.Services.Item.DragDrop.DragEventArgs() { Data = _draggedInstance, Item = containedInstance };

                    return instEventArgs;
                });



            // A transaction is requested unless some entry already holds more than one command.
            // This check runs before OnDragOver fills Commands in the loop below.
            bool needTransaction = kvp.Values.Where(x => x != null && x.Commands != null).FirstOrDefault(x => x.Commands.Count > 1) == null;

            using (var trans = ConditionalTransactionHelper.CreateTransactionIf(bindTo, needTransaction, Properties.Resources.Перенесеие_элемента_элементов_путем_drag_drop))
            {
                foreach(var kvp_item in kvp)
                {
                    if (kvp_item.Value != null)
                    {
                        var notificationSelectionService = kvp_item.Value.Item != null ? kvp_item.Value.Item.ProjectInstance.GetService<SelectionService>() : null;
                        var drop_target_serv = kvp_item.Value.Item != null ? ((ItemInstance)kvp_item.Value.Item).GetService<DropTargetService>() : null;

                        if (drop_target_serv == null)
                        {
                            kvp_item.Key.NotifyInsOuts();
                            continue;
                        }
                        // Fills Commands for this target in the same way as the DragOver handler
                        // does.
                        drop_target_serv.OnDragOver(sender, kvp_item.Value);

                        // The default pick is the command with the lowest Order.
                        DropCommand selCommand = kvp_item.Value.Commands.OrderBy(x => x.Command.Order).FirstOrDefault();

                        // With no commands the handler returns from inside the using block, so
                        // Commit and the final e.Handled are not reached.
                        if (kvp_item.Value.Commands.Count == 0)
                        {
                            return;
                        }
                        // With several commands, a left-button drag uses the service's default
                        // context command. A right-button drag shows a menu of the commands sorted
                        // by Order and returns at once, so the chosen command runs later on click,
                        // outside this transaction.
                        if (kvp_item.Value.Commands.Count > 1)
                        {
                            if (DragService.LeftButtonDrag)
                            {

                                selCommand = AlvaVio.Framework.UI.Services.Visual.DragDrop.DropTargetService.GetDefaultContextCommand(kvp_item.Value, null, kvp_item.Value.Item);

                            }
                            else if (DragService.RightButtonDrag)
                            {
                                ContextMenu context_menu = new ContextMenu();
                                foreach (var variant in kvp_item.Value.Commands.OrderBy(c => c.Command.Order))
                                {
                                    var itemmenu = new MenuItem { Header = variant.Command.DisplayName, Tag = variant };
                                    itemmenu.Click += (c, d) =>
                                    {
                                        var selCommand_ = (DropCommand)itemmenu.Tag;
                                        var destInstance_ = kvp_item.Value.Item;
                                        if (destInstance_ != null)
                                        {

                                            var createdOut = ItemCommandsPresenterService.ExecuteCommand
                                                                                       (selCommand_.Processor, selCommand_.Command.CommandName,
                                                                                     selCommand_.Parameter) as IEnumerable<ItemInstance>;

                                            if (notificationSelectionService != null)
                                                notificationSelectionService.NotifySelectedProperties(null);
                                        }
                                    };
                                    context_menu.Items.Add(itemmenu);
                                }
                                context_menu.IsOpen = true;
                                return;
                            }
                        }

                        // Runs the chosen command, then clears the notified selected properties on
                        // the target's project so dependent views refresh.
                        if (selCommand != null && kvp_item.Value.Item != null)
                        {
                            var createdOut = ItemCommandsPresenterService.ExecuteCommand(selCommand.Processor, selCommand.Command.CommandName,
                                                                                      selCommand.Parameter) as IEnumerable<ItemInstance>;

                            if (notificationSelectionService != null)
                                notificationSelectionService.NotifySelectedProperties(null);
                        }
                        kvp_item.Key.NotifyInsOuts();
                    }


                }

                // Reached only when no entry returned early, after every entry has been processed.
                trans.Commit();
            }
            e.Handled = true;

        }

        /// <summary>
        /// Shows the Link effect only when the row under the cursor is editable and its instance's
        /// DropTargetService offers at least one command for the dragged data; in every other case
        /// the effect is None. The event is always marked handled.
        /// </summary>
        public void DroppableVisualElementDragOver(object sender, DragEventArgs e)
        {

            if (Grid != null)
            {
                if (!Grid.IsProperties)
                {
                    return;
                }
            }

            e.Effects = DragDropEffects.None;
            FrameworkElement oso = e.OriginalSource as FrameworkElement;

            if (oso != null)
            {
                StiProperty prop_cont = oso.DataContext as StiProperty;

                if (prop_cont != null && !prop_cont.IsReadOnly)
                {
                    var wrap_val = prop_cont.Value as WrappedStiValue;

                    if (wrap_val != null && wrap_val.Instance != null)
                    {
                        DropTargetService drop_target_serv = ((ItemInstance)wrap_val.Instance).GetService<DropTargetService>();
                        if (drop_target_serv != null)
                        {

                            var instEventArgs = new AlvaVio.Framework.Core.Services.Item.DragDrop.DragEventArgs() { Data = _draggedInstance, Item = wrap_val.Instance };

                            drop_target_serv.OnDragOver(sender, instEventArgs);
                            if (instEventArgs.Commands.Count > 0)
                                e.Effects = DragDropEffects.Link;
                        }
                    }
                }
            }
            e.Handled = true;
        }

        void StiProjectSettingsControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Suppresses any context menu opening on this control.
            e.Handled = true;
        }

        void StiProjectSettingsControl_Unloaded(object sender, RoutedEventArgs e)
        {

            // Finds the window in the same order as Loaded, so the handler is removed from the
            // window it was added to.
            var wind = this.FindAncestor<Window>() ?? Window.GetWindow(this);
            if(wind == null)
            {
                if (Application.Current == null)
                    return;
                wind = Application.Current.MainWindow;
            }
            if(wind != null)
                Mouse.RemovePreviewMouseUpHandler(wind, new MouseButtonEventHandler(MouseButtonEventHandler));

        }
        void StiProjectSettingsControl_Loaded(object sender, RoutedEventArgs e)
        {
            var wind = this.FindAncestor<Window>() ?? Window.GetWindow(this) ?? Application.Current?.MainWindow;

            if (wind != null)
            {

                // Removing before adding keeps repeated Loaded events from registering the handler
                // twice.
                Mouse.RemovePreviewMouseUpHandler(wind, new MouseButtonEventHandler(MouseButtonEventHandler));

                Mouse.AddPreviewMouseUpHandler(wind, new MouseButtonEventHandler(MouseButtonEventHandler));
            }


        }
        private IUIService _serv;

        MouseButtonState LB = MouseButtonState.Released;
        MouseButtonState RB = MouseButtonState.Released;


        /// <summary>
        /// Pending selection pair set by OnSelectedItemChanged and cleared in SetSelection's
        /// finally block.
        /// </summary>
        object _newSel;
        object _oldSel;
        /// <summary>
        /// A mouse-up anywhere in the window reschedules SetSelection while a change is pending.
        /// SetSelection returns before its try block when SkipTPerformance holds, so the pending
        /// pair survives and is retried here.
        /// </summary>
        private void MouseButtonEventHandler(object sender, MouseButtonEventArgs e)
        {
            if (_newSel != null && _oldSel != null)
            {
                Serv.LazyInvoke(new Action(SetSelection), DelayUpdate, DispatcherPriority.Background, false);
            }

        }
        /// <summary>
        /// Null until OnApplyTemplate finds a StiGrid named PART_HOST in the template.
        /// </summary>
        protected StiGrid Grid;



        public Boolean MouseOver
        {
            get => (Boolean)GetValue(MouseOverProperty);
            set => SetValue(MouseOverProperty, value);
        }

        public Object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }


        /// <summary>
        /// Static, so setting it makes every instance skip selection updates and child-property
        /// refreshes through SkipTPerformance.
        /// </summary>
        public static bool DenySelect;

        /// <summary>
        /// Idempotent through Disposed. It unsubscribes from the instances of the current
        /// SelectedItem before clearing it; the property-changed callback then returns early
        /// because Disposed is already true.
        /// </summary>
        public virtual void Dispose()
        {
            if (Disposed)
                return;

            this.Disposed = true;

            BindingOperations.ClearAllBindings(this);

            if (SelectedItem is IEnumerable)
            {
                foreach (var obj in ((IEnumerable)this.SelectedItem).OfType<PropertiesPresenterObject>())
                {
                    Unsubcribe((ItemInstance)obj.PropertiesPresenterService.Instance);
                }
            }
            else if (SelectedItem is PropertiesPresenterObject)
                Unsubcribe((ItemInstance)((PropertiesPresenterObject)SelectedItem).PropertiesPresenterService.Instance);

            if (Grid != null)
                Grid.Dispose();



            SelectedItem = null;
            _serv = null;


        }

        static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Only SelectedItem changes are handled; MouseOver changes reach here and fall through
            // the switch.
            AlvaVio.Framework.UI.Controls.StiProjectSettingsControl c = d as AlvaVio.Framework.UI.Controls.StiProjectSettingsControl;

            if (c.Disposed)
                return;

            String prop_name = e.Property.Name;


            switch (prop_name)
            {
                case "SelectedItem":
                    c.OnSelectedItemChanged(e);
                    break;
            }
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The template part is resolved on every template application; if it is missing or of
            // another type, Grid stays null and grid-dependent steps are skipped.
            Grid = this.GetTemplateChild("PART_HOST") as StiGrid;

            if (Grid != null)
            {
                // Clears the grid's merged resource dictionaries and turns off its localization.
                Grid.Resources.MergedDictionaries.Clear();
                Grid.IsLocalizable = false;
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
        /// Always returns a new wrapper, even for null, so the callers never get null back.
        /// </summary>
        static object GetDisplayValue(object v)
        {
            return new StiPropertiesPresenterObject(v);
        }

        static Object[] GetSelectedObjects(IEnumerable<object> list)
        {
            var res = new List<object>();

            foreach (var v in list)
            {
                var elem = GetDisplayValue(v);
                if (elem != null)
                    res.Add(elem);

            }

            return res.ToArray();
        }

        static Object GetSelectedObject(object obj)
        {
            return GetDisplayValue(obj);
        }

        /// <summary>
        /// Only records the change and schedules SetSelection; the grid itself is updated later, on
        /// the dispatcher at background priority.
        /// </summary>
        protected virtual void OnSelectedItemChanged(DependencyPropertyChangedEventArgs e)
        {

            if (this.Disposed)
                return;


            // Only the latest new value is kept. A second change before SetSelection runs keeps
            // the earliest pending old value, whose instances are the ones to unsubscribe.
            _newSel = e.NewValue;
            if (_oldSel == null)
                _oldSel = e.OldValue;
            Serv.LazyInvoke(new Action(SetSelection), DelayUpdate, DispatcherPriority.Background, false);


        }

        /// <summary>
        /// Returns true, meaning work should be skipped, when selection is denied globally, the
        /// settings panel is hidden or libraries are refreshing.
        /// </summary>
        private bool SkipTPerformance()
        {
            if (DenySelect)
                return true;
            if (!AlvaVio.Framework.UI.Services.Visual.HostService._isSettingsPanelVisible)
                return true;

            if (AlvaVio.Framework.Core.Common.CommonSettings.IsLibrariesRefreshing)
                return true;

            return false;
        }

        /// <summary>
        /// Applies the pending selection to the grid, then moves the event subscriptions from the
        /// old instances to the new ones. The pending pair is cleared whatever happens inside the
        /// try block.
        /// </summary>
        void SetSelection()
        {

            if (SkipTPerformance())
            {
                return;
            }
            try
            {
                // An empty array leaves the grid untouched; a non-empty one has its nulls dropped
                // and each item wrapped for the grid.
                if (_newSel is Object[])
                {
                    if (((Object[])_newSel).Length != 0)
                    {
                        var list = ((IEnumerable)_newSel).Cast<object>().Where(o => o != null).ToList();
                        var new_list = GetSelectedObjects(list);
                        bool eventSelected = false;


                        // When the grid is not showing properties but already holds objects, a new
                        // selection is blocked if any new instance has a parent of item type
                        // "SelbeLia.View.Event". In that case the grid keeps its current contents.
                        if (Grid != null && !Grid.IsProperties && new_list != null && Grid.SelectedObjects != null && Grid.Properties != null && Grid.Properties.Count > 0)
                        {

                            foreach (var no in new_list.OfType<StiPropertiesPresenterObject>())
                            {
                                var instance = ((PropertiesPresenterObject)no.PropertiesObject).PropertiesPresenterService.ItemInstance;

                                IEnumerable<StiPropertiesPresenterObject> sel_list = ((object[])Grid.SelectedObjects).OfType<StiPropertiesPresenterObject>();

                                var eventItemType = TypesManager.Instance.GetItemType("SelbeLia.View.Event");
                                if (instance != null)
                                {
                                    var objEvItem = instance.FindParent(eventItemType, false);

                                    if (objEvItem != null)
                                    {
                                        eventSelected = true;
                                        break;
                                    }
                                }
                            }
                        }

                        if (!eventSelected)
                        {
                            if (Grid != null)
                                Grid.SelectedObjects = new_list;

                            UpdateConnected();
                        }
                    }
                }
                else
                {
                    // A single value is wrapped and shown, even when it is null.
                    if (Grid != null)
                        Grid.SelectedObject = GetSelectedObject(_newSel);


                    UpdateConnected();
                }

                if (_oldSel != null)
                {

                    // Old instances are unsubscribed first, so an instance that is in both the old
                    // and new selections ends up subscribed exactly once.
                    if (_oldSel is IEnumerable)
                    {

                        foreach (var ose in ((IEnumerable)_oldSel).OfType<PropertiesPresenterObject>())
                        {
                            Unsubcribe((ItemInstance)ose.PropertiesPresenterService.Instance);
                        }


                    }
                    else if (_oldSel is PropertiesPresenterObject)
                    {
                        var oi = ((PropertiesPresenterObject)_oldSel).PropertiesPresenterService.Instance as ItemInstance;
                        if (oi != null)
                            Unsubcribe(oi);

                    }
                }

                if (_newSel != null)
                {

                    if (_newSel is IEnumerable)
                    {

                        foreach (var nse in ((IEnumerable)_newSel).OfType<PropertiesPresenterObject>())
                        {
                            var nsei = nse.PropertiesPresenterService.Instance as ItemInstance;
                            if (nsei != null)
                            {
                                Subcribe(nsei);

                                var selServ = nsei.ProjectInstance.GetService<SelectionService>();

                                // SelectedNames comes from each instance's project selection
                                // service; when several instances are selected, the last one
                                // processed sets it.
                                SelectedNames = selServ.SelectionName;
                            }
                        }


                    }
                    else if (_newSel is PropertiesPresenterObject)
                    {
                        var oi = ((PropertiesPresenterObject)_newSel).PropertiesPresenterService.Instance as ItemInstance;
                        if (oi != null)
                            Subcribe(oi);

                    }
                }
                else
                    SelectedNames = "";


            }
            catch
            {

            }
            finally
            {
                _newSel = null;
                _oldSel = null;
            }


        }

        /// <summary>
        /// Reacts only to changes outside a recorded action. When an Own link is made to an item of
        /// type "SelbeLia.Var.ArrayField", every grid property whose wrapped descriptor name
        /// matches the parent's RefName has its complex items refreshed on a later UI pass.
        /// </summary>
        private void inst_ChildItemLinkChanged(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e)
        {
            if (!e.IsRecordedActionInScope())
            {
                if (e.LinkType == CommonLinks.Own && e.Action == NotifyItemLinkChangedAction.Link)
                {
                    if (e.OtherItem.ItemType.TypeName == "SelbeLia.Var.ArrayField")
                    {
                        string name = e.Item.RefName;
                        var props = new List<StiProperty>();

                        // Called for its effect of filling props with every categorised
                        // StiProperty in the grid.
                        Stimulsoft.Report.WpfDesign.StiProperty sti_prop = UnwrapProp(name, props);

                        foreach (var prop in props)
                        {
                            foreach (var desc in prop.Properties.OfType<StiPropertyDescriptor>().Reverse())
                            {
                                WrappedStiValue wrap;
                                var wp = desc.PropertyDescriptor as StiWrappedPropertyDescriptor;
                                if (wp != null)
                                {
                                    wrap = wp.Wrap;


                                    string check_name = wrap.UnwrapDescName();

                                    if (check_name == name)
                                    {
                                        var serv = SystemServices.Instance.GetService<IUIService>();
                                        if (serv != null)
                                        {
                                            serv.LazyInvoke(new Action(() => {
                                                wrap.NotifyComplexItems();
                                            }));
                                        }
                                    }


                                }

                            }
                        }

                    }
                }


            }
        }

        /// <summary>
        /// Must be paired with Unsubcribe using the same four handlers; subscribing an instance
        /// twice would make each handler run twice.
        /// </summary>
        private void Subcribe(ItemInstance inst)
        {
            inst.ChildItemPropertyChanged += StiProjectSettingsControl_ChildItemPropertyChanged;
            inst.ItemPropertyChanged += v_ItemPropertyChanged;
            inst.ItemChanged += StiProjectSettingsControl_ItemChanged;
            inst.ChildItemLinkChanged += inst_ChildItemLinkChanged;
        }
        private void Unsubcribe(ItemInstance inst)
        {
            inst.ChildItemPropertyChanged -= StiProjectSettingsControl_ChildItemPropertyChanged;
            inst.ItemPropertyChanged -= v_ItemPropertyChanged;
            inst.ItemChanged -= StiProjectSettingsControl_ItemChanged;
            inst.ChildItemLinkChanged -= inst_ChildItemLinkChanged;
        }

        /// <summary>
        /// An item reported as removed is unsubscribed so its events no longer reach this control.
        /// </summary>
        private void StiProjectSettingsControl_ItemChanged(ItemInstance sender, NotifyItemChangedEventEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyItemChangedAction.Removed:
                    Unsubcribe(e.Item);
                    break;
                case NotifyItemChangedAction.Added:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fetched on first use and reset to null by Dispose.
        /// </summary>
        private IUIService Serv
        {
            get
            {
                if (_serv == null)
                {
                    _serv = SystemServices.Instance.GetService<IUIService>();
                }
                return _serv;
            }
        }

        private void RefreshTimer_Tick()
        {
            Grid.RefreshPropertyGrid();
        }

        /// <summary>
        /// Changes from child items are gated by SkipTPerformance; changes on the item itself,
        /// routed straight to v_ItemPropertyChanged, are not.
        /// </summary>
        void StiProjectSettingsControl_ChildItemPropertyChanged(object sender,
            NotifyItemPropertyChangedEventEventArgs e)
        {
            if (SkipTPerformance())
            { return; }

            v_ItemPropertyChanged(sender, e);
        }

        /// <summary>
        /// Refreshes grid values after an item property changes. Sibling-index,
        /// extended-display-name and shift changes are ignored. During a recorded action, anything
        /// other than Add is also ignored when the item is currently selected.
        /// </summary>
        private void v_ItemPropertyChanged(object sender, NotifyItemPropertyChangedEventEventArgs e)
        {
            if (e.PropertyType == CommonProperties.SiblingIndex)
                return;

            if (e.IsRecordedActionInScope() && e.Action != NotifyItemPropertyChangedAction.Add)
            {
                if (e.Item == null)
                    return;
                var sel = e.Item.ProjectInstance.GetService<SelectionService>();
                if (sel == null)
                    return;
                foreach (var selItem in sel.CurrentSelection)
                {
                    if (selItem == e.Item)
                        return;
                }
            }

            if (e.PropertyType == CommonProperties.ExtendedDisplayName)
                return;

            if (e.PropertyType == DesignerProperties.HorizontalShift)
                return;
            if (e.PropertyType == DesignerProperties.VerticalShift)
                return;


            if (Grid != null)
            {
                if (Grid.IsProperties)
                {
                    // The item's RefName is matched against the grid's wrapped descriptor names;
                    // if none matches, the property type name is tried instead. For example, an
                    // item named X with no grid entry named X falls back to the property type's
                    // name.
                    string name = e.Item.RefName;

                    var props = new List<StiProperty>();


                    StiProperty sti_prop = UnwrapProp(name, props);

                    if (sti_prop == null && e.PropertyType != null)
                        name = e.PropertyType.TypeName;

                    foreach (var prop in props)
                    {
                        foreach (var desc in prop.Properties.OfType<StiPropertyDescriptor>().Reverse())
                        {
                            WrappedStiValue wrap;
                            var wp = desc.PropertyDescriptor as StiWrappedPropertyDescriptor;
                            if (wp != null)
                            {
                                wrap = wp.Wrap;


                                string check_name = wrap.UnwrapDescName();

                                if (check_name == name)
                                {
                                    // Every matching descriptor is notified, not only the first,
                                    // so duplicate entries across categories all refresh.
                                    wrap.NotifyValue();
                                }
                            }

                        }
                    }
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        /// <summary>
        /// Appends the StiProperty items of top-level categories only into the caller's list,
        /// without clearing it first. It returns the first one whose wrapped descriptor name equals
        /// name, or null. Grid must be non-null.
        /// </summary>
        public StiProperty UnwrapProp(string name, List<StiProperty> prs)
        {



            foreach (StiCategoryProperty category in Grid.Properties.OfType<StiCategoryProperty>())
            {
                prs.AddRange(category.Items.OfType<StiProperty>());
            }
            var sti_prop = prs.Where(c => c.Value is WrappedStiValue).FirstOrDefault(c => ((WrappedStiValue)c.Value).UnwrapDescName() == name);
            return sti_prop;
        }



    }



}
