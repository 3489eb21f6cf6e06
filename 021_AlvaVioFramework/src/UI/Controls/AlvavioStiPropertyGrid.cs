/*
 * Extends the base property grid with ten class-level routed commands: editing a value through a
 * type editor, resetting values, adding and removing array elements, removing event actions and
 * child items, and editing, following or deleting the links shown for a property. Each command is
 * created once in the static constructor and bound to static handlers, so commands raised by
 * elements inside any grid are handled as they bubble up. Every handler starts from
 * e.OriginalSource, reads its DataContext as either an ItemInstance or an
 * AlvavioPropertyGridProperty row, and may walk up the visual tree to reach the row's
 * AlvavioWrappedPropertyValue. Many handlers read e.Parameter, where the text "Backward" picks the
 * source side of a link and anything else picks the target side. A grid listens to
 * ProjectEditorSettings only while it is loaded, and Dispose releases its property rows.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base.PropertiesPresenter;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.UI.Controls.AsyncControls;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.PropGrid.Stimulsoft;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Library;
using AlvaVio.Library.Property;
using Alvavio.PropertyGrid;
using Alvavio.PropertyGrid.Props;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Reflection.Emit;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace AlvaVio.Framework.UI.Controls
{
    public class AlvavioStiPropertyGrid : AlvavioPropertyGrid, IDisposable
    {

        /// <summary>
        /// The static constructor runs once, before any grid exists. It points the default style
        /// key at this type so the control takes its own theme style rather than the base grid's.
        /// It then fills the static command fields, which the public properties below expose to
        /// markup and code.
        /// </summary>
        static AlvavioStiPropertyGrid()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(AlvavioStiPropertyGrid), new FrameworkPropertyMetadata(typeof(AlvavioStiPropertyGrid)));
            InitializeCommands();
        }

        #region Properties
        /// <summary>
        /// Backing fields for the routed commands. InitializeCommands is the only place that
        /// assigns them, so they stay null until the static constructor has run.
        /// </summary>
        private static RoutedCommand _EditUICommand;
        public static RoutedCommand EditUI { get { return _EditUICommand; } }
        private static RoutedCommand _AddArrayElementCommand;
        public static RoutedCommand AddArrayElement { get { return _AddArrayElementCommand; } }
        private static RoutedCommand _DeleteArrayElementCommand;
        public static RoutedCommand DeleteArrayElement { get { return _DeleteArrayElementCommand; } }
        private static RoutedCommand _EditConverterCommand;
        public static RoutedCommand EditConverter { get { return _EditConverterCommand; } }
        private static RoutedCommand _DeleteLinkCommand;
        public static RoutedCommand DeleteLink { get { return _DeleteLinkCommand; } }
        private static RoutedCommand _GotoLinkCommand;
        public static RoutedCommand GotoLink { get { return _GotoLinkCommand; } }
        private static RoutedCommand _ResetValueCommand;
        public static RoutedCommand ResetValue { get { return _ResetValueCommand; } }
        private static RoutedCommand _AddEventActionCommand;
        public static RoutedCommand AddEventAction { get { return _AddEventActionCommand; } }
        private static RoutedCommand _DeleteEventActionCommand;
        public static RoutedCommand DeleteEventAction { get { return _DeleteEventActionCommand; } }
        private static RoutedCommand _ResetRightCommand;
        public static RoutedCommand ResetRight { get { return _ResetRightCommand; } }

        #endregion

        #region Commands
        /// <summary>
        /// Each command is named after its public property and owned by this type.
        /// RegisterClassCommandBinding attaches the Executed and CanExecute handlers to the class
        /// rather than to an instance, so every grid answers the command when it bubbles up from an
        /// editor inside it. This runs only from the static constructor, so each binding is
        /// registered exactly once.
        /// </summary>
        private static void InitializeCommands()
        {
            _EditUICommand = new RoutedCommand(nameof(EditUI), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_EditUICommand, OnEditUICommand, OnCanEditUICommand));

            _ResetValueCommand = new RoutedCommand(nameof(ResetValue), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_ResetValueCommand, OnResetValueCommand, OnCanResetValueCommand));

            _DeleteLinkCommand = new RoutedCommand(nameof(DeleteLink), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_DeleteLinkCommand, OnDeleteLinkCommand, OnCanDeleteLinkCommand));
            
            _GotoLinkCommand = new RoutedCommand(nameof(GotoLink), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_GotoLinkCommand, OnGotoLinkCommand, OnCanGotoLinkCommand));
            
            _EditConverterCommand = new RoutedCommand(nameof(EditConverter), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_EditConverterCommand, OnEditConverterCommand, OnCanEditConverterCommand));
            _AddEventActionCommand = new RoutedCommand(nameof(AddEventAction), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_AddEventActionCommand, OnAddEventActionCommand, OnCanAddEventActionCommand));

            _DeleteEventActionCommand = new RoutedCommand(nameof(DeleteEventAction), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_DeleteEventActionCommand, OnDeleteEventActionCommand, OnCanDeleteEventActionCommand)); 
            _AddArrayElementCommand = new RoutedCommand(nameof(AddArrayElement), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_AddArrayElementCommand, OnAddArrayElementCommand, OnCanAddArrayElementCommand));

            _DeleteArrayElementCommand = new RoutedCommand(nameof(DeleteArrayElement), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_DeleteArrayElementCommand, OnDeleteArrayElementCommand, OnCanDeleteArrayElementCommand));

            _ResetRightCommand = new RoutedCommand(nameof(ResetRight), typeof(AlvavioStiPropertyGrid));
            CommandManager.RegisterClassCommandBinding(typeof(AlvavioStiPropertyGrid), new CommandBinding(_ResetRightCommand, OnResetRightCommand, OnCanResetRightCommand));
        }

        /// <summary>
        /// Removes items under a rights entry. The item comes from the source element's
        /// DataContext. If any entry in its ParentsList has the RefName "SecurityRoot", each of its
        /// children is deleted and the item itself is kept. Otherwise the item itself is deleted.
        /// The parent is then told that OrderedChilds changed, and commands are re-queried so
        /// buttons bound to this command update their enabled state.
        /// </summary>
        private static void OnResetRightCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var fre = e.OriginalSource as FrameworkElement;
            if (fre != null)
            {
                var inst = fre.DataContext as ItemInstance;
                if (inst != null)
                {
                    // The parent is read before anything is deleted so the notification below can
                    // still be raised on it after inst itself has been removed.
                    var parent = inst.Parent;
                    var isSecurity = inst.ParentsList.FirstOrDefault(c => c.RefName == "SecurityRoot") != null;
                    if (isSecurity)
                    {
                        // The children are copied into an array first, so deletions made inside
                        // the loop cannot disturb the enumeration of the live OrderedChilds
                        // collection.
                        var childs = inst.OrderedChilds.ToArray();
                        foreach (var child in childs)
                        {
                            child.ManagementService.Delete(false);
                        }
                    }
                    else
                    {
                        inst.ManagementService.Delete(false);
                    }
                    parent.NotifyPropertyChanged(nameof(parent.OrderedChilds));
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        /// <summary>
        /// Enabled only for a non-disposed ItemInstance that has at least one ordered child. If the
        /// source is not a FrameworkElement, CanExecute is left at its default of false.
        /// </summary>
        private static void OnCanResetRightCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            var fre = e.OriginalSource as FrameworkElement;
            if (fre != null)
            {
                var inst = fre.DataContext as ItemInstance;
                e.CanExecute = inst != null && !inst.Disposed && inst.OrderedChilds.Count > 0;
            }
        }
        /// <summary>
        /// Appends an element to an array property. The source's DataContext is the array's row,
        /// and the row's Value is the wrapper for the array. CreateParameterIfOptimized runs before
        /// the wrapper's Instance is read. The first child definition from
        /// GetAvailableChildDefs(true, true) is passed to the instance's "AddItem" command. If
        /// there are no definitions, FirstOrDefault passes null. NotifyComplexItems then refreshes
        /// the element list.
        /// </summary>
        private static void OnAddArrayElementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var fre = e.OriginalSource as FrameworkElement;
            if (fre != null)
            {
                var item = fre.DataContext as AlvavioPropertyGridProperty;
                if (item == null) return;
                var wrapper = item.Value as AlvavioWrappedPropertyValue;
                if (wrapper == null) return;
                wrapper.CreateParameterIfOptimized();
                var instance = wrapper.Instance;
                if (instance != null)
                {
                    var childDefs = instance.ManagementService.GetAvailableChildDefs(true, true);
                    instance.ManagementService.ExecuteCommand("AddItem", childDefs.FirstOrDefault());
                    wrapper.NotifyComplexItems();
                }
            }
        }
        /// <summary>
        /// Always enabled. The execute handler checks the context itself and does nothing when the
        /// context is not an array row with an instance.
        /// </summary>
        private static void OnCanAddArrayElementCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// Deletes one array element. Here the DataContext is the element's own row, so the
        /// element's instance is deleted first. The handler then climbs to the nearest
        /// AsyncItemsControl (the element list) and to the AlvavioPropertyGridRow that hosts it.
        /// That row's DataContext is the owning array property, and its wrapper, not the deleted
        /// element's, is told to rebuild its items. If any step of the climb fails, the deletion
        /// stands but the list is not refreshed.
        /// </summary>
        private static void OnDeleteArrayElementCommand(object sender, ExecutedRoutedEventArgs e)
        {
            var fre = e.OriginalSource as FrameworkElement;
            if (fre != null)
            {
                var item = fre.DataContext as AlvavioPropertyGridProperty;
                if (item == null) return;
                var wrapper = item.Value as AlvavioWrappedPropertyValue;
                if (wrapper == null) return;
                var instance = wrapper.Instance;
                if (instance != null)
                {
                    instance.ManagementService.Delete(false);
                    var si = fre.FindAncestor<AsyncItemsControl>();
                    if (si == null) return;
                    var fe = si.FindAncestor<AlvavioPropertyGridRow>();
                    if (fe == null) return;
                    var pgi = fe.DataContext as AlvavioPropertyGridProperty;
                    if (pgi == null) return;
                    var ww = pgi.Value as AlvavioWrappedPropertyValue;
                    if (ww == null) return;

                    ww.NotifyComplexItems();
                }
            }
        }
        /// <summary>
        /// Always enabled. The execute handler returns early when the context does not fit.
        /// </summary>
        private static void OnCanDeleteArrayElementCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }


        /// <summary>
        /// Deletes the event action item bound to the source element. Any exception from the
        /// deletion is logged through TimedTrace and swallowed, so it does not escape the command
        /// routing.
        /// </summary>
        private static void OnDeleteEventActionCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var fre = e.OriginalSource as FrameworkElement;
                if (fre != null)
                {
                    var inst = fre.DataContext as ItemInstance;
                    if (inst != null)
                    {
                        inst.ManagementService.Delete(false);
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
        /// The Executed and CanExecute handlers for AddEventAction have empty bodies, so this
        /// binding never changes e.CanExecute from its default.
        /// </summary>
        private static void OnAddEventActionCommand(object sender, ExecutedRoutedEventArgs e)
        {
        }
        private static void OnCanAddEventActionCommand(object sender, CanExecuteRoutedEventArgs e) { }


        /// <summary>
        /// Opens the converter editor for the link between the row's item and one connected item.
        /// The nearest ContentPresenter's Content is the connected item (connTarget). When it is
        /// null, any connected item matches. The presenter's visual parent carries the property
        /// row, whose wrapper Instance becomes root. A service type is resolved from its full type
        /// name, and two link types are looked up by name: "Scheme.OutLink" and "Scheme.InLink".
        /// The walk stops at the first follower that reaches a target, even when no service is
        /// found.
        /// </summary>
        private static void OnEditConverterCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (e.OriginalSource is FrameworkElement fre)
                {
                    var contentPresent = fre.FindAncestor<ContentPresenter>();
                    if (contentPresent == null) return;

                    var connTarget = contentPresent.Content as ItemInstance;
                    var presentP = VisualTreeHelper.GetParent(contentPresent) as FrameworkElement;
                    var ppgi = presentP?.DataContext as AlvavioPropertyGridProperty;
                    var wrapper = ppgi?.Value as AlvavioWrappedPropertyValue;
                    if (wrapper == null) return;
                    var instance = wrapper.Instance;

                    if (instance != null)
                    {
                        var typeName = "SelbeLia.View.CreateViewLinkService";
                        var serviceType = TypesManager.Instance.ResolveType(typeName);
                        var backType = TypesManager.Instance.GetLinkType("Scheme.OutLink");
                        var forwardType = TypesManager.Instance.GetLinkType("Scheme.InLink");
                        var root = instance;
                        // Backward case: root follows InLink forward to its followers, and each
                        // follower follows OutLink to a target that must equal connTarget. The
                        // service is looked up on that target. The tuple passed is (root, target,
                        // follower, others).
                        if (e.Parameter != null && e.Parameter.ToString() == "Backward")
                        {
                            var followers = root.FollowLink(forwardType);
                            foreach (var follower in followers)
                            {
                                var target =
                                    follower.FollowLink(backType).FirstOrDefault(c => connTarget == null || c == connTarget);
                                if (target != null)
                                {
                                    var service = target.FindService(serviceType, true) as ItemService;
                                    if (service != null)
                                    {
                                        // Gathers every item reached over InLink from the other
                                        // wrappers in the same row (the other selected objects),
                                        // so the editor gets the matching connections of the whole
                                        // selection as the fourth tuple item.
                                        var list = new List<ItemInstance>();
                                        var candidates =
                                            ppgi.Values.OfType<AlvavioWrappedPropertyValue>().Where(c => c != wrapper);
                                        foreach (var candidate in candidates.Where(c => c.Instance != null))
                                        {
                                            var conns = candidate.Instance.FollowLink(forwardType);
                                            foreach (var conn2 in conns)
                                            {
                                                list.Add(conn2);
                                            }
                                        }
                                        // In both branches, the service is looked up on the
                                        // instance placed second in the tuple: target here, root
                                        // in the other branch. The command's return value is only
                                        // cast and is not used further.
                                        var tagetInst = service.ExecuteCommand("CreateIOLinkService.EditConverter", new Tuple<ItemInstance, ItemInstance, ItemInstance, ItemInstance[]>(root, target, follower, list.ToArray())) as ItemInstance;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // Forward case, mirroring the branch above: OutLink is followed
                            // backward from root, then InLink backward from each follower. The
                            // service is looked up on root, and root and target swap places in the
                            // tuple.
                            var followers = root.FollowLink(backType, LinkDirection.Backward);
                            foreach (var follower in followers)
                            {
                                var target = follower.FollowLink(forwardType, LinkDirection.Backward).FirstOrDefault(c => connTarget == null || c == connTarget);
                                if (target != null)
                                {
                                    var service = root.FindService(serviceType, true) as ItemService;
                                    if (service != null)
                                    {
                                        var list = new List<ItemInstance>();
                                        var candidates =
                                            ppgi.Values.OfType<AlvavioWrappedPropertyValue>().Where(c => c != wrapper);
                                        foreach (var candidate in candidates.Where(c => c.Instance != null))
                                        {
                                            var conns = candidate.Instance.FollowLink(backType, LinkDirection.Backward);
                                            foreach (var conn2 in conns)
                                            {
                                                list.Add(conn2);
                                            }
                                        }
                                        var tagetInst = service.ExecuteCommand("CreateIOLinkService.EditConverter", new Tuple<ItemInstance, ItemInstance, ItemInstance, ItemInstance[]>(target, root, follower, list.ToArray())) as ItemInstance;
                                    }
                                    break;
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
        /// Decides whether a converter can be edited for the connected item in the DataContext. The
        /// row is reached through the nearest ItemsControl, and both casts must succeed; any
        /// failure, including a null or mismatched DataContext, lands in the catch and disables the
        /// command. When a connection item exists for the chosen side, the dialog service decides.
        /// When none exists, the command is enabled only if no direct link lies between the
        /// wrapper's Instance and the item in either direction, whatever the parameter says.
        /// </summary>
        private static void OnCanEditConverterCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var fre = e.OriginalSource as FrameworkElement;
                if (fre != null)
                {
                    var inst = fre.DataContext as ItemInstance;
                    if (inst != null)
                    {
                        var list = fre.FindAncestor<ItemsControl>();
                        // Only the row's single Value wrapper is checked here, while the execute
                        // handler also reads the other wrappers in ppgi.Values.
                        var wrapper = (AlvavioWrappedPropertyValue)((AlvavioPropertyGridProperty)list.DataContext).Value;
                        var conn = e.Parameter != null && e.Parameter.ToString() == "Backward" ? wrapper.GetSourceConnection(inst) : wrapper.GetTargetConnection(inst);
                        if (conn != null)
                        {
                            e.CanExecute = VisualElementEditService.CanEditItemInDialog(conn, null);
                        }
                        else
                        {
                            e.CanExecute = true;
                            LinkType linkType = null;
                            linkType = wrapper.FindLinkBetween(wrapper.Instance, inst);
                            if (linkType != null) e.CanExecute = false;
                            linkType = wrapper.FindLinkBetween(wrapper.Instance, inst, LinkDirection.Backward);
                            if (linkType != null) e.CanExecute = false;
                        }
                    }
                }

            }
            catch (Exception)
            {

                e.CanExecute = false;
            }
        }

        /// <summary>
        /// Navigates to the far end of a link. The handler loops over every wrapper in the row's
        /// Values, which holds one entry per selected object. For "Backward" it takes the wrapper's
        /// source connection item and follows OutLink forward from it. Otherwise it takes the
        /// target connection and follows InLink backward. GotoInstance is called once for each
        /// wrapper that yields an item. Exceptions are logged and swallowed.
        /// </summary>
        private static void OnGotoLinkCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var fre = e.OriginalSource as FrameworkElement;
                if (fre != null)
                {
                    var inst = fre.DataContext as ItemInstance;
                    if (inst != null)
                    {
                        var ppgi = fre.FindAncestor<ItemsControl>();
                        var wrappers = ((AlvavioPropertyGridProperty)ppgi.DataContext).Values.OfType<AlvavioWrappedPropertyValue>();
                        foreach (var wrapper in wrappers)
                        {
                            ItemInstance conn;
                            if (e.Parameter != null && e.Parameter.ToString() == "Backward")
                            {
                                var link = wrapper.GetSourceConnection(inst);

                                var typeName = TypesManager.Instance.GetLinkType("Scheme.OutLink");
                                conn = link?.FollowLink(typeName).FirstOrDefault();
                            }
                            else
                            {
                                var link = wrapper.GetTargetConnection(inst);
                                var typeName = TypesManager.Instance.GetLinkType("Scheme.InLink");
                                conn = link?.FollowLink(typeName, LinkDirection.Backward).FirstOrDefault();
                            }
                            if (conn != null)
                                inst.ProjectInstance.GotoInstance(conn);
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
        /// Always enabled. The execute handler skips wrappers that have no connection for the item.
        /// </summary>
        private static void OnCanGotoLinkCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }
        /// <summary>
        /// Removes the link between each selected object and the connected item in the DataContext.
        /// Every wrapper in the row's Values gets DeleteSourceConnection for "Backward" and
        /// DeleteTargetConnection otherwise, so with several objects selected, the link goes from
        /// each of them.
        /// </summary>
        private static void OnDeleteLinkCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                if (e.OriginalSource is FrameworkElement fre)
                {
                    if (fre.DataContext is ItemInstance inst)
                    {
                        var ppgi = fre.FindAncestor<ItemsControl>();
                        var wrappers = ((AlvavioPropertyGridProperty)ppgi.DataContext).Values.OfType<AlvavioWrappedPropertyValue>();
                        foreach (var wrapper in wrappers)
                        {
                            if (e.Parameter != null && e.Parameter.ToString() == "Backward")
                            {
                                wrapper.DeleteSourceConnection(inst);
                            }
                            else
                            {
                                wrapper.DeleteTargetConnection(inst);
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
        /// Enabled when the connection item for the chosen side exists and its ManagementService
        /// allows deletion. Without one, it is enabled only if a direct link in the chosen
        /// direction exists between the row's Instance and the item. This is the reverse of the
        /// converter rule: with a direct link and no connection item, DeleteLink is enabled while
        /// EditConverter is disabled. With neither, EditConverter is enabled and DeleteLink is not.
        /// Any cast or lookup failure disables the command.
        /// </summary>
        private static void OnCanDeleteLinkCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                if (e.OriginalSource is FrameworkElement fre)
                {
                    if (fre.DataContext is ItemInstance inst)
                    {
                        var ppgi = fre.FindAncestor<ItemsControl>();
                        var wrapper = (AlvavioWrappedPropertyValue)((AlvavioPropertyGridProperty)ppgi.DataContext).Value;
                        var conn = e.Parameter != null && e.Parameter.ToString() == "Backward" ? wrapper.GetSourceConnection(inst) : wrapper.GetTargetConnection(inst);
                        if (conn != null)
                        {
                            e.CanExecute = conn.ManagementService.CanDelete();

                        }
                        else
                        {
                            e.CanExecute = false;
                            if (e.Parameter != null && e.Parameter.ToString() == "Backward")
                            {

                                var conn1 = wrapper.FindLinkBetween(wrapper.Instance, inst, LinkDirection.Backward);
                                if (conn1 != null)
                                {
                                    e.CanExecute = true;
                                }
                            }
                            else
                            {
                                var conn1 = wrapper.FindLinkBetween(wrapper.Instance, inst);
                                if (conn1 != null)
                                {
                                    e.CanExecute = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

                e.CanExecute = false;
            }
        }
        /// <summary>
        /// Resets the row's value on every selected object. Each
        /// AlvavioPropertyGridPropertyDescriptor in the row's Properties wraps one
        /// AlvavioWrappedPropertyDescriptor. These are reset on their own component in reverse
        /// order, and each wrapper raises NotifyValue so its display refreshes. If a cast fails
        /// partway through, the resets already done stay and the exception is logged.
        /// </summary>
        private static void OnResetValueCommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var fre = e.OriginalSource as FrameworkElement;
                if (fre != null)
                {
                    var item = fre.DataContext as AlvavioPropertyGridProperty;
                    if (item != null)
                    {
                        foreach (var descriptor in item.Properties.OfType<AlvavioPropertyGridPropertyDescriptor>().Reverse())
                        {
                            var inner = (AlvavioWrappedPropertyDescriptor)descriptor.PropertyDescriptor;
                            inner.ResetValue(inner.Wrap.Component);
                            inner.Wrap.NotifyValue();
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
        /// Hidden rows are never resettable. Otherwise the answer comes from the descriptor of the
        /// row's primary wrapper alone, even though the execute handler resets every descriptor in
        /// the row.
        /// </summary>
        private static void OnCanResetValueCommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var fre = e.OriginalSource as FrameworkElement;
                if (fre != null)
                {
                    var item = fre.DataContext as AlvavioPropertyGridProperty;
                    if (item != null)
                    {
                        if (!item.Visible)
                        { e.CanExecute = false; return; }
                        var wrapper = item.Value as AlvavioWrappedPropertyValue;
                        if (wrapper != null)
                        {
                            var inner = wrapper.Descriptor;
                            if (inner != null)
                            {
                                e.CanExecute = inner.CanResetValue(wrapper.Component);
                                return;
                            }
                        }
                    }
                }
                e.CanExecute = false;
            }
            catch (Exception)
            {
                e.CanExecute = false;
            }
        }
        /// <summary>
        /// Edits the row's value through the UITypeEditor named in the descriptor's
        /// EditorAttribute. The type name is resolved through TypesManager and created with its
        /// parameterless constructor. EditValue receives a context built from the presenter object
        /// (null when the component is not an AlvavioPropertiesPresenterObject) and the descriptor,
        /// no service provider, and the current value. The returned value is then written to every
        /// descriptor in the row in reverse order, inside one undoable transaction, so a
        /// multi-selection edit undoes as a single step. The result is written back even when the
        /// editor returns the value unchanged.
        /// </summary>
        private static void OnEditUICommand(object sender, ExecutedRoutedEventArgs e)
        {
            try
            {
                var fre = e.OriginalSource as FrameworkElement;
                if (fre != null)
                {
                    var item = fre.DataContext as AlvavioPropertyGridProperty;
                    if (item != null)
                    {
                        var wrapper = item.Value as AlvavioWrappedPropertyValue;
                        if (wrapper != null)
                        {
                            var wrapp = wrapper.Descriptor;
                            if (wrapp != null)
                            {
                                var editorA = wrapp.Attributes.OfType<EditorAttribute>().FirstOrDefault();
                                if (editorA != null)
                                {
                                    var uiType = TypesManager.Instance.ResolveType(editorA.EditorTypeName);
                                    if (uiType != null)
                                    {
                                        var editor = Activator.CreateInstance(uiType);
                                        if (editor is UITypeEditor)
                                        {
                                            PropertiesPresenterObject presObj = null;
                                            var inner = wrapper.Component as AlvavioPropertiesPresenterObject;
                                            if (inner != null)
                                            {
                                                presObj = inner.PropertiesObject as PropertiesPresenterObject;
                                            }
                                            var result = ((UITypeEditor)editor).EditValue(
                                                new AlvaVioPropertyGridContext(presObj, wrapp),
                                                    null, wrapper.Value);

                                            var rows = item.Properties;
                                            if (rows.FirstOrDefault() != null)
                                            {
                                                // Maps each descriptor to the item instance behind
                                                // its presenter object. Only the first is used, to
                                                // find the ActionManager that owns the transaction.
                                                var lists = rows.OfType<AlvavioPropertyGridPropertyDescriptor>().Select(
                                                    d => ((AlvavioPropertiesPresenterObject)((AlvavioWrappedPropertyDescriptor)d.PropertyDescriptor).Wrap.Component).PropertiesObject.PropertiesPresenterService.ItemInstance);

                                                // The as-cast only helps if the sequence is already
                                                // an array. For this Select result, ToArray
                                                // materializes it, so the projection runs once.
                                                var itemInstances = lists as ItemInstance[] ?? lists.ToArray();
                                                var itemInstance = itemInstances.FirstOrDefault();
                                                if (itemInstance != null)
                                                {
                                                    var descriptor = rows.FirstOrDefault().DisplayName;
                                                    // The action name is a formatted resource string
                                                    // filled with the new value, the first row's display
                                                    // name and the row count. For example, editing three
                                                    // selected objects gives a count of 3.
                                                    var actionName = string.Format(AlvaVio.Framework.UI.Properties.Resources.GroupValueConverter_ConvertBack_Установить_значение__0__свойству__1__для__2__элементов, result, descriptor, rows.Count());
                                                    using (Transaction trans = itemInstance.FindService<ActionManager>(true).CreateTransaction(actionName))
                                                    {
                                                        foreach (var propPresentation in rows.OfType<AlvavioPropertyGridPropertyDescriptor>().Reverse())
                                                        {
                                                            var inner2 = (AlvavioWrappedPropertyDescriptor)propPresentation.PropertyDescriptor;
                                                                inner2.Wrap.Value = result;
                                                        }
                                                        // The transaction is committed only after every
                                                        // assignment has succeeded. An exception in the loop
                                                        // leaves the using block without reaching Commit.
                                                        trans.Commit();
                                                    }
                                                }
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
        /// Follows the same chain as the execute handler and also requires a presenter object. It
        /// creates an instance of the editor on every query, only to test that it is a
        /// UITypeEditor. Any break in the chain, or any exception, disables the command.
        /// </summary>
        private static void OnCanEditUICommand(object sender, CanExecuteRoutedEventArgs e)
        {
            try
            {
                var fre = e.OriginalSource as FrameworkElement;
                if (fre != null)
                {
                    var item = fre.DataContext as AlvavioPropertyGridProperty;
                    if (item != null)
                    {
                        var wrapper = item.Value as AlvavioWrappedPropertyValue;
                        if (wrapper != null)
                        {
                            var wrapp = wrapper.Descriptor;
                            if (wrapp != null)
                            {
                                var editorA = wrapp.Attributes.OfType<EditorAttribute>().FirstOrDefault();
                                if (editorA != null)
                                {
                                    var uiType = TypesManager.Instance.ResolveType(editorA.EditorTypeName);
                                    if (uiType != null)
                                    {
                                        var editor = Activator.CreateInstance(uiType);
                                        if (editor is UITypeEditor)
                                        {
                                            PropertiesPresenterObject presObj = null;
                                            var inner = wrapper.Component as AlvavioPropertiesPresenterObject;
                                            if (inner != null)
                                            {
                                                presObj = inner.PropertiesObject as PropertiesPresenterObject;
                                            }
                                            if (presObj != null)
                                            {
                                                e.CanExecute = true;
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
            catch (Exception)
            {
                e.CanExecute = false;
            }
        }

        #endregion


        #region Constructor
        /// <summary>
        /// The settings subscription is tied to Loaded and Unloaded, so the long-lived settings
        /// object holds a reference to the grid only while the grid is in the visual tree.
        /// </summary>
        public AlvavioStiPropertyGrid()
        {
            this.Loaded += StiGrid_Loaded;
            this.Unloaded += StiGrid_Unloaded;
        }

        private void StiGrid_Unloaded(object sender, RoutedEventArgs e)
        {
            ProjectEditorSettings.Instance.PropertyChanged -= Instance_PropertyChanged;
        }

        private void StiGrid_Loaded(object sender, RoutedEventArgs e)
        {
            ProjectEditorSettings.Instance.PropertyChanged += Instance_PropertyChanged;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Resolved fresh on each read from whichever item instance EditorHelper finds for this
        /// grid. Returns null when the grid shows no item instance.
        /// </summary>
        public SelectionService SelectionService
        {
            get
            {
                var instance = EditorHelper.AnyVisualInstance(this);
                if (instance != null)
                {
                    return instance.ProjectInstance.GetService<SelectionService>();
                }
                return null;
            }
        }
        #endregion
        #region Events
        /// <summary>
        /// When the SimpleProperties setting changes, the selection service is asked to publish the
        /// selected properties again, so the grid rebuilds its rows in the new mode. Other setting
        /// changes are ignored, and so is a missing service.
        /// </summary>
        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ProjectEditorSettings.SimpleProperties))
            {
                var service = SelectionService;
                service?.NotifySelectedProperties();
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Releases the grid. The settings handler is removed (removing a handler that is not
        /// attached has no effect), each property group is disposed, and then the collection is
        /// cleared and detached along with the selected object. The groups are disposed before
        /// Clear, because after Clear the loop would find nothing to dispose.
        /// </summary>
        public void Dispose()
        {
            ProjectEditorSettings.Instance.PropertyChanged -= Instance_PropertyChanged;

            foreach (var groupItem in this.Properties)
            {
                groupItem.Dispose();
            }
            this.Properties.Clear();
            this.SelectedObject = null;
            this.Properties = null;
        }
        #endregion
    }
}
