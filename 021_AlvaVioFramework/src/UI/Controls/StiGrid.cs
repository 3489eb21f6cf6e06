/*
 * Extends the Stimulsoft property grid with eight routed commands, all created and bound
 * class-wide in the static constructor, whose handlers act on the grid row a command comes from.
 * Each handler starts from e.OriginalSource and reads its DataContext as a StiProperty,
 * StiEventProperty or ItemInstance. It unwraps that to the ItemInstance behind the row and then
 * calls its ManagementService, its linked items or its property descriptors. The CanExecute
 * handlers mostly repeat the same lookup and set CanExecute to false on any exception, and most
 * Execute handlers log exceptions through TimedTrace instead of letting them escape. While loaded,
 * a grid listens to ProjectEditorSettings and asks the project's SelectionService to refresh when
 * SimpleProperties changes; Dispose unsubscribes and disposes the property rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using AlvaVio.Library.Property;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using Stimulsoft.Report.WpfDesign;
using System.Windows.Media;
using System.Drawing.Design;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using Stimulsoft.Base.Localization;

namespace AlvaVio.Framework.UI.Controls
{
    /// <summary>
    /// Command logic is static and shared by all grids, while each instance only handles its
    /// settings subscription and cleanup.
    /// </summary>
    public class StiGrid : StiPropertyGrid, IDisposable
    {
        /// <summary>
        /// Assigned once in InitializeCommands and exposed only through the read-only static
        /// properties below, so every grid shares the same command objects.
        /// </summary>
        private static RoutedCommand EditUICommand;
        private static RoutedCommand AddArrayElementCommand;
        private static RoutedCommand DeleteArrayElementCommand;
        private static RoutedCommand EditConverterCommand;
        private static RoutedCommand DeleteLinkCommand;
        private static RoutedCommand ResetValueCommand;
        private static RoutedCommand AddEventActionCommand;
        private static RoutedCommand DeleteEventActionCommand;

        static StiGrid()
        {
            // Overriding the default style key makes WPF look up a style keyed to StiGrid rather
            // than reuse the base grid's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StiGrid), new FrameworkPropertyMetadata(typeof(StiGrid)));
            // The commands are created here, before any instance exists, so the bindings are in
            // place for the first grid.
            InitializeCommands();
        }

        public static RoutedCommand EditUI
        {
            get
            {
                return EditUICommand;
            }
        }

        public static RoutedCommand AddArrayElement
        {
            get
            {
                return AddArrayElementCommand;
            }
        }

        public static RoutedCommand DeleteArrayElement
        {
            get
            {
                return DeleteArrayElementCommand;
            }
        }

        public static RoutedCommand EditConverter
        {
            get
            {
                return EditConverterCommand;
            }
        }

        public static RoutedCommand DeleteLink
        {
            get
            {
                return DeleteLinkCommand;
            }
        }

        public static RoutedCommand ResetValue
        {
            get
            {
                return ResetValueCommand;
            }
        }

        public static RoutedCommand AddEventAction
        {
            get
            {
                return AddEventActionCommand;
            }
        }

        public static RoutedCommand DeleteEventAction
        {
            get
            {
                return DeleteEventActionCommand;
            }
        }

        /// <summary>
        /// Each command is owned by StiGrid and bound with RegisterClassCommandBinding, so any
        /// StiGrid handles it when it routes up from a button inside the grid. The handlers are
        /// therefore static and find their target through the event's OriginalSource rather than
        /// through sender.
        /// </summary>
        private static void InitializeCommands()
        {
            EditUICommand = new RoutedCommand("EditUI", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(EditUICommand, OnEditUICommand, OnCanEditUICommand));

            ResetValueCommand = new RoutedCommand("ResetValue", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(ResetValueCommand, OnResetValueCommand, OnCanResetValueCommand));

            DeleteLinkCommand = new RoutedCommand("DeleteLink", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(DeleteLinkCommand, OnDeleteLinkCommand, OnCanDeleteLinkCommand));

            EditConverterCommand = new RoutedCommand("EditConverter", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(EditConverterCommand, OnEditConverterCommand, OnCanEditConverterCommand));

            AddEventActionCommand = new RoutedCommand("AddEventAction", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(AddEventActionCommand, OnAddEventActionCommand, OnCanAddEventActionCommand));

            DeleteEventActionCommand = new RoutedCommand("DeleteEventAction", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(DeleteEventActionCommand, OnDeleteEventActionCommand, OnCanDeleteEventActionCommand));

            AddArrayElementCommand = new RoutedCommand("AddArrayElement", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(AddArrayElementCommand, OnAddArrayElementCommand, OnCanAddArrayElementCommand));

            DeleteArrayElementCommand = new RoutedCommand("DeleteArrayElement", typeof(StiGrid));
            CommandManager.RegisterClassCommandBinding(typeof(StiGrid), new CommandBinding(DeleteArrayElementCommand, OnDeleteArrayElementCommand, OnCanDeleteArrayElementCommand));
        }

        /// <summary>
        /// Adds an element to an array-like property. The row's WrappedStiValue first runs
        /// CreateParameterIfOptimized, then the first child definition from
        /// GetAvailableChildDefs(true) is passed to the item's "AddItem" command, and
        /// NotifyComplexItems refreshes the row. When no definitions are available, FirstOrDefault
        /// yields null and that null is what the command receives.
        /// </summary>
        private static void OnAddArrayElementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var btn = e.OriginalSource as FrameworkElement;
            if (btn != null)
            {
                var sti=btn.DataContext as StiProperty;
                if (sti == null)
                    return;

                var wrapped = sti.Value as WrappedStiValue;
                if (wrapped == null)
                    return;

                // Comes before Instance is read, so the instance used below is the one present
                // after this call.
                wrapped.CreateParameterIfOptimized();

                ItemInstance item=wrapped.Instance;
                if (item != null)
                {
                    var childDefs=item.ManagementService.GetAvailableChildDefs(true);
                    item.ManagementService.ExecuteCommand("AddItem", childDefs.FirstOrDefault());
                    wrapped.NotifyComplexItems();
                }
            }
        }

        /// <summary>
        /// Always enabled; the Execute handler does its own checks and silently returns when the
        /// row does not match.
        /// </summary>
        private static void OnCanAddArrayElementCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Deletes the array element bound to the clicked row. It then walks up from the button to
        /// the enclosing AsyncItemsControl and on to the GridRow that hosts the whole array, whose
        /// WrappedStiValue gets NotifyComplexItems.
        /// </summary>
        private static void OnDeleteArrayElementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var btn = e.OriginalSource as FrameworkElement;

            if (btn != null)
            {
                var property = btn.DataContext as StiProperty;
                if (property == null)
                    return;

                var wrapped = property.Value as WrappedStiValue;
                if (wrapped == null)
                    return;

                ItemInstance item = wrapped.Instance;
                if (item != null)
                {
                    item.ManagementService.Delete(false);

                    // Deletion has already happened at this point, so if either ancestor is
                    // missing the element stays deleted but no refresh is sent to the parent row.
                    var itemsControl = VisualHelper.FindAncestor<AsyncItemsControl>(btn);
                    if (itemsControl == null)
                        return;

                    var dataGridRow = VisualHelper.FindAncestor<GridRow>(itemsControl);
                    if (dataGridRow == null)
                        return;

                    // This is the parent array's property, distinct from the element's StiProperty
                    // read from the button above.
                    var parentProperty = dataGridRow.DataContext as StiProperty;
                    if (parentProperty == null)
                        return;

                    var parentWrapped = parentProperty.Value as WrappedStiValue;
                    if (parentWrapped == null)
                        return;

                    parentWrapped.NotifyComplexItems();
                }
            }
        }

        private static void OnCanDeleteArrayElementCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Here the button's DataContext is the event-action ItemInstance itself, not a
        /// StiProperty. It is deleted directly and any exception is only logged.
        /// </summary>
        private static void OnDeleteEventActionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    ItemInstance item = btn.DataContext as ItemInstance;
                    if (item != null)
                    {
                        item.ManagementService.Delete(false);
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        private static void OnCanDeleteEventActionCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// e.Parameter carries an item type name. It is resolved through TypesManager, and a child
        /// of that type is inserted under the instance of the event's StiEventValue. A null
        /// parameter or an unknown type name does nothing.
        /// </summary>
        private static void OnAddEventActionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    StiEventProperty property = btn.DataContext as StiEventProperty;
                    if (property != null)
                    {
                        StiEventValue value = property.Value as StiEventValue;
                        if ((value != null) && (e.Parameter!=null))
                        {
                            ItemType type = TypesManager.Instance.GetItemType(e.Parameter.ToString());
                            if (type != null)
                            {
                                value.Instance.ManagementService.InsertChild(type);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Mirrors the Execute lookup without inserting anything. CanExecute starts false in WPF
        /// and is set true only when the property, the value and the resolved type all exist; any
        /// exception forces it back to false.
        /// </summary>
        private static void OnCanAddEventActionCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    StiEventProperty property = btn.DataContext as StiEventProperty;
                    if (property != null)
                    {
                        StiEventValue value = property.Value as StiEventValue;
                        if ((value != null) && (e.Parameter != null))
                        {
                            ItemType type = TypesManager.Instance.GetItemType(e.Parameter.ToString());
                            if (type != null)
                            {
                                e.CanExecute = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Opens the converter editor for a link between the row's item and a connection target.
        /// The button's nearest ContentPresenter supplies the target, where null means any target,
        /// and the presenter's visual parent supplies the StiProperty whose WrappedStiValue holds
        /// the source item.
        /// </summary>
        private static void OnEditConverterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    ContentPresenter cp = VisualHelper.FindAncestor<ContentPresenter>(btn);
                    if (cp == null)
                        return;

                    ItemInstance connTarget = cp.Content as ItemInstance;
                    // Uses GetParent rather than an ancestor search, so the StiProperty must sit
                    // on the presenter's direct visual parent or the command does nothing.
                    FrameworkElement parent = VisualTreeHelper.GetParent(cp) as FrameworkElement;
                    if (parent == null)
                        return;

                    StiProperty property = parent.DataContext as StiProperty;
                    if (property == null)
                        return;

                    WrappedStiValue value = property.Value as WrappedStiValue;
                    if (value == null)
                        return;

                    ItemInstance item = value.Instance;
                    if (item != null)
                    {
                        string viewLinkServiceTypeName = "SelbeLia.View.CreateViewLinkService";

                        // The service type and both link types are looked up by name through
                        // TypesManager on every execution.
                        Type viewLinkServiceType = TypesManager.Instance.ResolveType(viewLinkServiceTypeName);
                        LinkType lt1 = TypesManager.Instance.GetLinkType("Scheme.OutLink");
                        LinkType lt2 = TypesManager.Instance.GetLinkType("Scheme.InLink");
                        ItemInstance source = item;
                        // With Parameter "Backward" the search goes from the item back along the
                        // InLink type to each link item, and from there back along the OutLink
                        // type to a target. The first link with a matching target ends the
                        // command, even when that target has no such service.
                        if ((e.Parameter != null) && (e.Parameter.ToString() == "Backward"))
                        {
                            foreach (var bl in source.FollowLink(lt2, LinkDirection.BackwardSwitch))
                            {
                                var target = 
                                    bl.FollowLink(lt1, LinkDirection.BackwardSwitch)
                                    .Where(c=>connTarget==null || c==connTarget).FirstOrDefault();
                                if (target != null)
                                {
                                    // In the backward case the service is looked up on the found
                                    // target and receives a Pair of (source, target).
                                    var ios = target.FindService(viewLinkServiceType, true) as ItemService;
                                    if (ios != null)
                                    {
                                        ios.ExecuteCommand("CreateIOLinkService.EditConverter",
                                            new Pair<ItemInstance, ItemInstance>(source, target));
                                    }
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Forward search: follow OutLink forward to each link item fl, then
                            // InLink forward to find source2. The service is taken from the row's
                            // own item and receives a Tuple of (source2, source, fl), so here the
                            // link item itself is passed along, unlike in the backward Pair.
                            foreach (var fl in source.FollowLink(lt1, LinkDirection.ForwardSwitch))
                            {
                                var source2=
                                    fl.FollowLink(lt2, LinkDirection.ForwardSwitch)
                                    .Where(c => connTarget == null || c == connTarget).FirstOrDefault();
                                if (source2 != null)
                                {
                                    var ios = source.FindService(viewLinkServiceType, true) as ItemService;
                                    if (ios != null)
                                    {
                                        ios.ExecuteCommand("CreateIOLinkService.EditConverter",
                                            new Tuple<ItemInstance,ItemInstance,ItemInstance>(source2, source, fl));
                                    }
                                    return;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Enabled once a connection target and the row value are found, then disabled when
        /// FindLinkBetween returns a link between the row's instance and that target in the
        /// requested direction. The ItemsControl ancestor's DataContext is cast directly, so a
        /// missing ancestor or another type throws and the catch leaves CanExecute false.
        /// </summary>
        private static void OnCanEditConverterCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    // Here the button's DataContext is the connection target itself, while the
                    // Execute handler reads the target from a ContentPresenter's Content.
                    ItemInstance connTarget = btn.DataContext as ItemInstance;
                    if (connTarget != null)
                    {
                        var ic = VisualHelper.FindAncestor<ItemsControl>(btn);
                        var value = (WrappedStiValue)((StiProperty)ic.DataContext).Value;
                        e.CanExecute = true;

                        if ((e.Parameter != null) && (e.Parameter.ToString() == "Backward"))
                        {
                            if(value.FindLinkBetween(value.Instance,connTarget,LinkDirection.BackwardSwitch)!=null)     
                                e.CanExecute = false;
                        }
                        else if (value.FindLinkBetween(value.Instance, connTarget, LinkDirection.ForwardSwitch)!=null)
                            e.CanExecute = false;
                    }
                }
            }
            catch (Exception ex)
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Removes the connection to the button's ItemInstance from each WrappedStiValue in the
        /// property's Values, so every value on the row is processed. "Backward" removes the source
        /// connection; any other parameter, including null, removes the target connection.
        /// </summary>
        private static void OnDeleteLinkCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    ItemInstance connTarget = btn.DataContext as ItemInstance;
                    if (connTarget != null)
                    {
                        var ic=VisualHelper.FindAncestor<ItemsControl>(btn);
                        var values = ((StiProperty)ic.DataContext).Values.OfType<WrappedStiValue>();
                        foreach (var value in values)
                        {
                            if ((e.Parameter != null) && (e.Parameter.ToString() == "Backward"))
                            {
                                value.DeleteSourceConnection(connTarget);
                            }
                            else
                            {
                                value.DeleteTargetConnection(connTarget);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        /// <summary>
        /// Enabled when a connection item exists and its ManagementService allows deletion. When no
        /// connection item is found, it falls back to FindLinkBetween and enables the command if a
        /// link exists in the requested direction. Only the property's single Value is checked
        /// here.
        /// </summary>
        private static void OnCanDeleteLinkCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    ItemInstance connTarget = btn.DataContext as ItemInstance;
                    if (connTarget != null)
                    {
                        var ic = VisualHelper.FindAncestor<ItemsControl>(btn);
                        var value = (WrappedStiValue)((StiProperty)ic.DataContext).Value;
                        ItemInstance linkInstance;
                        if ((e.Parameter != null) && (e.Parameter.ToString() == "Backward"))
                        {
                            linkInstance = value.GetSourceConnection(connTarget);
                        }
                        else
                        {
                            linkInstance = value.GetTargetConnection(connTarget);
                        }
                        if (linkInstance != null)
                        {
                            e.CanExecute = linkInstance.ManagementService.CanDelete();
                        }
                        else
                        {
                            e.CanExecute = false;
                            if ((e.Parameter != null) && (e.Parameter.ToString() == "Backward"))
                            {
                                if (value.FindLinkBetween(value.Instance, connTarget, LinkDirection.BackwardSwitch) != null)
                                    e.CanExecute = true;
                            }
                            else if (value.FindLinkBetween(value.Instance, connTarget, LinkDirection.ForwardSwitch) != null)
                                e.CanExecute = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Resets each descriptor of the row, in reverse order of the Properties collection. Each
        /// one gets ResetValue on its wrapped component and then NotifyValue on its wrapper. A
        /// descriptor that is not a StiWrappedPropertyDescriptor makes the cast throw; the
        /// exception is logged and the remaining descriptors are skipped.
        /// </summary>
        private static void OnResetValueCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    StiProperty property = btn.DataContext as StiProperty;
                    if (property == null)
                        return;
                
                    foreach (var spDescriptor in (property.Properties.OfType<StiPropertyDescriptor>()).Reverse())
                    {
                        var spd = (StiWrappedPropertyDescriptor)spDescriptor.PropertyDescriptor;
                        spd.ResetValue(spd.Wrap.Component);
                        spd.Wrap.NotifyValue();
                    }
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// CanResetValue of the value's own descriptor decides for the whole row; any missing step
        /// falls through to false.
        /// </summary>
        private static void OnCanResetValueCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    var property = btn.DataContext as StiProperty;
                    if (property != null)
                    {
                        var wrapped = property.Value as WrappedStiValue;
                        if (wrapped != null)
                        {
                            var descriptor=wrapped.Descriptor;
                            if (descriptor != null)
                            {
                                e.CanExecute = descriptor.CanResetValue(wrapped.Component);
                                return;
                            }
                        }
                    }
                }
                e.CanExecute=false;
            }
            catch (Exception ex)
            {
                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Runs the UITypeEditor named by the descriptor's EditorAttribute. The editor type is
        /// resolved through TypesManager and instantiated. EditValue is called with a
        /// StiGridContext built from the component's PropertiesPresenterObject and the descriptor,
        /// a null provider and the current value. The returned value is then written to every
        /// descriptor of the row inside one transaction from the item's ActionManager.
        /// </summary>
        private static void OnEditUICommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    StiProperty property = btn.DataContext as StiProperty;
                    if (property == null)
                        return;

                    var wrapped = property.Value as WrappedStiValue;
                    if (wrapped == null)
                        return;

                    StiWrappedPropertyDescriptor descriptor=wrapped.Descriptor;
                    if (descriptor != null)
                    {
                        // Only the first EditorAttribute counts; a descriptor without one leaves
                        // the command doing nothing.
                        EditorAttribute editorAttribute=descriptor.Attributes.OfType<EditorAttribute>().FirstOrDefault();
                        if (editorAttribute != null)
                        {
                            Type editorType = TypesManager.Instance.ResolveType(editorAttribute.EditorTypeName);
                            if (editorType != null)
                            {
                                // Activator.CreateInstance needs a public parameterless
                                // constructor; an editor type without one throws and the exception
                                // is logged.
                                object instance = Activator.CreateInstance(editorType);
                                var uiTypeEditor = instance as UITypeEditor;
                                if (uiTypeEditor != null)
                                {
                                    PropertiesPresenterObject PropertiesObject = null;
                                    StiPropertiesPresenterObject obj = wrapped.Component as StiPropertiesPresenterObject;
                                    if (obj != null)
                                    {
                                        PropertiesObject = obj.PropertiesObject as PropertiesPresenterObject;
                                    }
                                    object newValue=uiTypeEditor.EditValue(new StiGridContext(PropertiesObject, descriptor), null, wrapped.Value);
                                    PropDescriptorCollection descriptors = property.Properties;
                                    var pd = descriptors.FirstOrDefault();
                                    if (pd != null)
                                    {
                                        // Maps each descriptor to its ItemInstance through the
                                        // wrapper's component, its PropertiesPresenterObject and
                                        // that object's PropertiesPresenterService. The casts
                                        // throw for a descriptor of any other shape, and the outer
                                        // catch logs that.
                                        IEnumerable<ItemInstance> items = descriptors.OfType<StiPropertyDescriptor>().Select(d=> 
                                            ((PropertiesPresenterObject)((StiPropertiesPresenterObject)((StiWrappedPropertyDescriptor)d.PropertyDescriptor).Wrap._component).PropertiesObject).PropertiesPresenterService.ItemInstance);
                                        // Materialized once; the first item serves only to find
                                        // the ActionManager that creates the transaction.
                                        ItemInstance[] srcItems = items as ItemInstance[] ?? items.ToArray<ItemInstance>();
                                        ItemInstance item = srcItems.FirstOrDefault();
                                        if (item != null)
                                        {
                                            string description =  descriptors.FirstOrDefault().DisplayName;
                                            // The description is a localized format string filled
                                            // with the new value, the first descriptor's display
                                            // name and the descriptor count; three descriptors put
                                            // 3 in the third placeholder.
                                            string descrTransaction = string.Format(Resources.GroupValueConverter_ConvertBack_Установить_значение__0__свойству__1__для__2__элементов,
                                                                                    newValue, description, descriptors.Count());
                                            using (Transaction transaction = item.FindService<ActionManager>(true).CreateTransaction(descrTransaction))
                                            {
                                                // Every wrapper receives the same newValue, in
                                                // reverse order. Commit runs only after the loop, so
                                                // if a setter throws, the using block disposes the
                                                // transaction without Commit and the outer catch
                                                // logs the error.
                                                foreach (var spDescriptor in (descriptors.OfType<StiPropertyDescriptor>()).Reverse())
                                                {
                                                    var spd = (StiWrappedPropertyDescriptor)spDescriptor.PropertyDescriptor;
                                                    spd.Wrap.Value = newValue;
                                                }
                                                transaction.Commit();
                                            }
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
                TimedTrace.WriteException(ex);
            }
        }

        /// <summary>
        /// Repeats the Execute lookup, creating an editor instance only to check its type, and
        /// enables the command only when the component also yields a PropertiesPresenterObject.
        /// </summary>
        private static void OnCanEditUICommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var btn = e.OriginalSource as FrameworkElement;
                if (btn != null)
                {
                    var property = btn.DataContext as StiProperty;
                    if (property != null)
                    {
                        var wrapped = property.Value as WrappedStiValue;
                        if (wrapped != null)
                        {
                            var descriptor = wrapped.Descriptor;
                            if (descriptor != null)
                            {
                                EditorAttribute editorAttribute = descriptor.Attributes.OfType<EditorAttribute>().FirstOrDefault();
                                if (editorAttribute != null)
                                {
                                    Type editorType = TypesManager.Instance.ResolveType(editorAttribute.EditorTypeName);
                                    if (editorType != null)
                                    {
                                        object instance = Activator.CreateInstance(editorType);
                                        var uiTypeEditor = instance as UITypeEditor;
                                        if (uiTypeEditor != null)
                                        {
                                            PropertiesPresenterObject PropertiesObject = null;
                                            StiPropertiesPresenterObject obj = wrapped.Component as StiPropertiesPresenterObject;
                                            if (obj != null)
                                            {
                                                PropertiesObject = obj.PropertiesObject as PropertiesPresenterObject;
                                            }
                                            if (PropertiesObject != null)
                                            {
                                                e.CanExecute=true;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                e.CanExecute = false;
            }
            catch (Exception ex)
            {
                e.CanExecute = false;
            }
        }

        public StiGrid()
        {
            // The settings subscription follows the visual lifetime: it is added on Loaded and
            // removed on Unloaded.
            Loaded += new RoutedEventHandler(StiGrid_Loaded);
            Unloaded += new RoutedEventHandler(StiGrid_Unloaded);
        }

        private void StiGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            ProjectEditorSettings.Instance.PropertyChanged -= Instance_PropertyChanged;
        }

        private void StiGrid_Loaded(object sender, RoutedEventArgs e)
        {
            ProjectEditorSettings.Instance.PropertyChanged += Instance_PropertyChanged;
        }

        /// <summary>
        /// Finds the project's SelectionService through whatever visual instance EditorHelper finds
        /// for this grid. Returns null when there is none, so callers must check.
        /// </summary>
        public SelectionService SelectionService 
        {
            get
            {
                var instance = EditorHelper.AnyVisualInstance(this);
                if (instance != null)
                {
                    SelectionService selectionService = instance.ProjectInstance.GetService<SelectionService>();
                    return selectionService;
                }
                return null;
            }
        }

        /// <summary>
        /// Only a change to SimpleProperties matters. It asks the SelectionService to re-announce
        /// the selected properties with a null argument, and nothing happens when no service is
        /// found.
        /// </summary>
        private void Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName ==nameof(AlvaVio.Framework.UI.Settings.ProjectEditorSettings.SimpleProperties))
            {
                SelectionService selectionService = SelectionService;
                selectionService?.NotifySelectedProperties(null);
            }
        }

        /// <summary>
        /// Hides the base Dispose with new, so a call through a StiPropertyGrid reference does not
        /// reach this method. The settings handler is removed first, each row is disposed before
        /// the collection is cleared, and then the selected object and Properties are dropped.
        /// </summary>
        public new void Dispose()
        {
            ProjectEditorSettings.Instance.PropertyChanged -= Instance_PropertyChanged;
            // для очистки памяти
            foreach (var item in Properties)
            {
                item.Dispose();
            }
            Properties.Clear();
            SelectedObject = null;
            Properties = null;
        }
    }
}
