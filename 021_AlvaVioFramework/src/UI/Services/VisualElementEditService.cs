/*
 * Routes editor commands on a visual element (add, insert, delete, paste, rename, edit and change
 * of ancestor) to the item's management service. It then fixes up selection, tree expansion and
 * edit mode around the result. CanExecuteCommand decides whether each command is available, and
 * ExecuteCommand carries it out; any other command falls through to the base VisualService. The
 * static helpers AddItem, InsertInherited and PutEdit share one follow-up path: PutEdit finds the
 * visual for a new item, selects it and can open its edit dialog through DialogService. The only
 * state kept is the IsEditing flag, which is published through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item.Commands;
using AlvaVio.Framework.Core.Services.Item.Inheritance;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Item.LinksManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ProjectCache;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.ViewModel.TreeViewModel;
using AlvaVio.Framework.Designer.UI.Services;
using AlvaVio.Framework.SelbeLia.Windows;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Services.Visual;
using AlvaVio.Framework.UI.Services.Visual.Document;
using AlvaVio.Framework.UI.Properties;
using AlvaVio.Library.Gui;

namespace AlvaVio.Framework.UI.Services
{
    /// <summary>
    /// Сервис редактирования визуального элемента
    /// </summary>
    [DisplayName("Сервис редактирования визуального элемента")]
    [Description("Реализует дополнительные функциональные возможности элемента")]
    [ServiceDefinition(typeof(VisualElementEditServiceConfig))]
    [ServiceRegisterType(typeof(VisualElementEditService))]
    public class VisualElementEditService : VisualService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Backing field for IsEditing; Edit sets it back to false before opening a dialog.
        /// </summary>
        private bool _isEditing;
        // определяет состояние - находится ли сервис в режиме редактирования
        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                // Assigns and notifies on every set, even when the value does not change.
                this._isEditing = value;
                NotifyPropertyChanged("IsEditing");
            }
        }

        /// <summary>
        /// Re-read on each access from the item's InheritorItemService. It throws
        /// InvalidOperationException, naming the item, when that service is absent or its
        /// LinkToAncestor is null, so every use of LinkType in EditInherit depends on the service
        /// being present.
        /// </summary>
        private LinkType LinkType => VisualInstance.ItemInstance.GetService<InheritorItemService>()?.LinkToAncestor ??
                                     throw new InvalidOperationException(
                                         "Не определен сервис наследования у " + VisualInstance.ItemInstance.FullNameWithIdType);

        /// <summary>
        /// Commands not listed here, and listed ones whose item has no management service (the
        /// break cases), fall through to the base implementation.
        /// </summary>
        public override bool CanExecuteCommand(string command, object commandParameter)
        {
            switch (command)
            {
                case "AddItem":
                case "ApplicationCommands.Delete":
                    // Without a model item nothing can be added or deleted, so the command is
                    // disabled rather than passed on.
                    if (VisualInstance.ItemInstance == null)
                        return false;
                    if (VisualInstance.ItemInstance.ManagementService != null)
                        return VisualInstance.ItemInstance.ManagementService.CanExecuteCommand(command, commandParameter);
                    break;
                case "ApplicationCommands.Paste":
                case "PasteInheritedItem":
                    // Same rule as for add and delete: paste needs a model item to paste into.
                    if (VisualInstance.ItemInstance == null)
                        return false;
                    var managementService = VisualInstance.ItemInstance.ManagementService;
                    if (managementService != null)
                        return managementService.CanExecuteCommand(command, commandParameter);
                    break;
                case "RenameItem":
                    return CanRename();
                // Enabled only when exactly one item is selected, its management service allows
                // changing the ancestor, and at least one candidate ancestor exists. A missing
                // management service counts as not allowed.
                case "EditInherit":

                    var selection = VisualInstance.ProjectInstance.GetService<SelectionService>();
                    if (selection.CurrentSelection.Count != 1)
                        return false;
                    if (!(selection.CurrentSelection.First().ManagementService?.CanChangeAncestor() ?? false))
                        return false;
                    if (GetInheritors().FirstOrDefault() == null)
                        return false;
                    return true;
                case "EditItem":
                    // Enabled only when the item has a DialogService that reports it can edit.
                    return CanEditItemInDialog(VisualInstance.ItemInstance, null);
            }
            return base.CanExecuteCommand(command, commandParameter);
        }

        /// <summary>
        /// Builds the candidate ancestors shown in the inheritance dialog from the project cache.
        /// It takes items whose type Is one of this item's AncestorTypes, plus items matching the
        /// current ancestor's own AncestorTypes. The query is lazy and runs when the caller
        /// enumerates it.
        /// </summary>
        private IEnumerable<ItemInstance> GetInheritors()
        {
            var cacheService = VisualInstance.ItemInstance.FindService<ProjectCacheService>(true);
            var inheritorService = VisualInstance.ItemInstance.GetService<InheritorItemService>();
            if (cacheService == null || inheritorService == null || inheritorService.AncestorTypes == null)
            {
                // Returns an empty set when the cache, the inheritor service or its AncestorTypes
                // is missing, so EditInherit is then reported as unavailable.
                return new ItemInstance[0];
            }
            var items = cacheService.GetItemsByName()
                .Where(cc => inheritorService.AncestorTypes.Any(type => cc.Second.ItemType.Is(type)))
                .Select(cc=>cc.Second); //то что есть
            // Stays null when there is no ancestor, or the ancestor lacks an inheritor service or
            // ancestor types; only the first set is then returned.
            IEnumerable<ItemInstance> items2 = null;
            if (inheritorService.Ancestor != null) //и у предка может быть не как у нас
            {
                var inheritorService2 = inheritorService.Ancestor.GetService<InheritorItemService>();
                    //у предка спрашиваем про АнцестаТайпы
                if (inheritorService2!= null && inheritorService2.AncestorTypes != null)
                {
                    items2 = cacheService.GetItemsByName()
                        .Where(cc => inheritorService2.AncestorTypes.Any(type => cc.Second.ItemType.Is(type)))
                        .Select(cc=>cc.Second); //то что есть
                }
            }

            if (items2 == null)
                return items;
            // Distinct removes items that match both lists, so each candidate appears once.
            return items.Concat(items2).Distinct();
        }

        public override object ExecuteCommand(string command, object commandParameter)
        {
            var item = VisualInstance.ItemInstance;
            switch (command)
            {
                case "EditInherit":
                    // The dialog is owned by the window that hosts this visual element.
                    var win = new InheritDialogWindow(ProjectHelper.GetOwnerWindow(VisualInstance.VisualCreator.VisualElement as FrameworkElement));
                    win.WindowContent.Inheritors = GetInheritors().ToList();
                    var inheritorService = VisualInstance.ItemInstance.GetService<InheritorItemService>();
                    var canDelete = inheritorService.Config.CanClearInheritance;
                    // Clearing inheritance is offered only when the config allows it and the item
                    // currently has at least one backward link of LinkType.
                    win.WindowContent.CanDelete = canDelete && VisualInstance.ItemInstance.FollowLink(LinkType, LinkDirection.Backward).FirstOrDefault() != null;
                    win.ShowDialog();
                    // A null Result means the dialog was cancelled; nothing is changed, and the
                    // null is still returned to the caller.
                    if (win.WindowContent.Result != null)
                    {
                        var linkService = VisualInstance.ItemInstance.GetService<LinksManagementService>();
                        // When the chosen type does not fit this item's own ancestor types, the
                        // link is managed through the current ancestor's LinksManagementService
                        // instead. That service is null if there is no ancestor.
                        if(!inheritorService.AncestorTypes.Any(c=>win.WindowContent.SelectedType.ItemType.Is(c)))
                        {
                             linkService = inheritorService.Ancestor?.GetService<LinksManagementService>();
                        }
                        
                        // True means a new ancestor was chosen and a link must be set; false means
                        // the existing ancestor links are removed.
                        if (win.WindowContent.Result.Value) //есть изменения - нужно поставить связь
                        {
                            var selectedItem = VisualInstance.ItemInstance.FollowLink(LinkType, LinkDirection.Backward).FirstOrDefault();
                            // Empty when the item has no current ancestor; used only to format the
                            // transaction title.
                            string selectedItemName = "";
                            if (selectedItem != null)
                                selectedItemName = selectedItem.FullName;
                            // Groups the link change and the coordinate restore into one
                            // transaction so they form one action.
                            using (var transaction =item.ActionManager.CreateTransaction(
                                       string.Format(
                                           Properties.Resources.VisualElementEditService_ExecuteCommand_Сменить_тип___0__на__1_,
                                           VisualInstance.ItemInstance.FullName, 
                                           selectedItemName, win.WindowContent.SelectedType.FullName), true))
                            {
                                // The layout position is read before SetLink because that command
                                // can shift the coordinates.
                                var x = VisualInstance.ItemInstance.GetPropertyValue<double>("Designer.Layout.X");
                                var y = VisualInstance.ItemInstance.GetPropertyValue<double>("Designer.Layout.Y");
                                
                                ItemCommandsPresenterService.ExecuteCommand(linkService,
                                    "LinksManagement.SetLink",
                                    new LinksManagementService.LinkDropCommandParam()
                                    {
                                        Items = new[] { win.WindowContent.SelectedType },
                                        LinkDef = new LinkDef() { Type = LinkType, Direction = LinkDirection.Backward },
                                    });
                                //после этой команды координаты могут съехать, возвращаем их обратно
                                VisualInstance.ItemInstance.SetProperty("Designer.Layout.X", x);
                                VisualInstance.ItemInstance.SetProperty("Designer.Layout.Y", y);
                                // Committed only after the coordinates are written back.
                                transaction.Commit();
                            }
                        }
                        else
                        {
                            using (new CursorChanger(false))
                            {
                                // ToArray takes a snapshot of the current ancestors before the
                                // loop removes their links.
                                var selectedItem = VisualInstance.ItemInstance.FollowLink(LinkType, LinkDirection.Backward).ToArray();
                                foreach (var ancestor in selectedItem)
                                {
                                    ItemCommandsPresenterService.ExecuteCommand(linkService,
                                        "LinksManagement.RemoveLink",
                                        new LinkInstance(LinkType, VisualInstance.ItemInstance,
                                            ancestor, LinkDirection.Backward));
                                }
                            }
                        }
                    }
                    return win.WindowContent.Result;
                case "ItemsManagement.InsertCondition":
                    // The management service creates the condition item. PutEdit only selects it,
                    // without edit mode, and the created item is returned either way.
                    var modelItem = VisualInstance.ItemInstance.ManagementService.ExecuteCommand<ItemInstance>(command, commandParameter, true);
                    PutEdit(modelItem, false, VisualInstance, null);
                    return modelItem;
                case "AddItem":
                    return AddItem(command, commandParameter, true, VisualInstance, null);
                case "InsertInheratedCopy":
                    return InsertInherited(command, commandParameter, true, VisualInstance);
                case "ApplicationCommands.Delete":
                    return ItemCommandsPresenterService.ExecuteCommand(VisualInstance.ItemInstance.ManagementService, command, commandParameter);
                case "ApplicationCommands.Paste": //вставить только новое
                case "PasteInheritedItem": //специальная команда вставить наследуемый элемент
                    // Both paste commands go to the management service. Only the selection
                    // handling below is added here.
                    var service = VisualInstance.ItemInstance.ManagementService;
                    if (service == null)
                        return null;
                    var res = service.ExecuteCommand<IEnumerable<ItemInstance>>(command, commandParameter, true);
                    // Copying the result into a list makes a null result select nothing instead of
                    // failing.
                    var enumerable = new List<ItemInstance>();
                    if (res != null)
                    {
                        enumerable.AddRange(res);
                    }
                    var selectionService = VisualInstance.ProjectInstance.GetService<SelectionService>();
                    if (selectionService != null)
                    {
                        // The current visual selection is saved and applied again after the
                        // component selection is replaced, so the focused visual is kept.
                        var vis = selectionService.CurrentVisualSelection.ToArray();
                        selectionService.SetSelectedComponents(enumerable, SelectionTypes.Replace);
                        selectionService.SetCurrentVisuals(vis, SelectionTypes.Replace, true);
                    }
                    return res;
                case "RenameItem":
                    // Renaming is delegated to the EditorCommandsPresenterService found on this
                    // visual or its containers. The command always reports true.
                    var service1 = VisualInstance.FindService<EditorCommandsPresenterService>(true);
                    EditorCommandsPresenterService.RenameSelection(service1.VisualInstance);
                    return true;
                case "EditItem":
                    return Edit(VisualInstance.ItemInstance, null);
                default:
                    return base.ExecuteCommand(command, commandParameter);
            }
        }

        /// <summary>
        /// Вставка нового элемента
        /// </summary>
        public static VisualInstance AddItem(string command, object commandParameter, bool putInEditMode,
            VisualInstance visualInstance, object parameter)
        {
            // Stops with null when the item's protections forbid changes.
            if (!ItemsManagementService.CheckProtections(visualInstance.ItemInstance))
                return null;
            // Everything the management service and PutEdit do is grouped into one transaction. It
            // is rolled back when no item is created, or when PutEdit returns null because the
            // edit dialog was declined.
            using (var transaction = visualInstance.ItemInstance.ActionManager.CreateTransaction("")) // имя транзакции задается в сервисе Items для каждого типа отдельно
            {
                var modelItem = visualInstance.ItemInstance.ManagementService.ExecuteCommand<ItemInstance>(command, commandParameter, true);
                
                if (modelItem == null)
                {
                    transaction.Rollback();
                    return null;
                }
                var inst = PutEdit(modelItem, putInEditMode, visualInstance, parameter);
                if (inst != null)
                {
                    // On success the new item's document is opened in the host found from its
                    // visual, and only then is the transaction committed.
                    DocumentService.OpenDocument(inst.ItemInstance, inst.FindService<HostService>(true), true, false);
                    transaction.Commit();
                }
                else
                    transaction.Rollback();

                return inst;
            }
        }

        /// <summary>
        /// Вставка элемента наследования
        /// </summary>
        public static IEnumerable<ItemInstance> InsertInherited(string command, object commandParameter, bool putInEditMode,
            VisualInstance visualInstance)
        {
            // Each inserted item goes through PutEdit, so it is selected and optionally edited in
            // turn. Unlike AddItem, nothing here opens a transaction.
            var items = visualInstance.ItemInstance.ManagementService.ExecuteCommand<IEnumerable<ItemInstance>>(command, commandParameter, true);
            foreach (var item in items)
            {
                PutEdit(item, putInEditMode, visualInstance, null);
            }
            return items;
        }

        /// <summary>
        /// Обработка запроса на редактирование визуального элемента
        /// </summary>
        protected virtual bool? Edit(ItemInstance obj, object parameter)
        {
            // Leaves in-place editing mode before the dialog opens, so both cannot be active at
            // once.
            if (IsEditing)
            {
                // выключаем режим редактирования
                IsEditing = false;
            }

            // шаблонная реализация просит отредактировать объект в диалоге
            return EditItemInDialog(obj, parameter);
        }

        /// <summary>
        /// Редактирует объект с помощью сервиса диалога
        /// </summary>
        public static bool? EditItemInDialog(ItemInstance obj, object parameter)
        {
            // Returns null when the item has no DialogService; otherwise it returns the dialog's
            // result.
            var dialogService = obj.GetService<DialogService>();
            if (dialogService == null)
                return null;
            return dialogService.EditDialog(obj, parameter);
        }

        /// <summary>
        /// Проверка возможности редактирования объекта с помощью сервиса диалога
        /// </summary>
        public static bool CanEditItemInDialog(ItemInstance obj, object parameter)
        {
            var dialogService = obj.GetService<DialogService>();
            // False when no DialogService is present, which disables EditItem.
            return dialogService != null && dialogService.CanEditDialog(obj, parameter);
        }

        /// <summary>
        /// Selects the visual of a newly created item and optionally opens its editor. For a null
        /// item nothing is selected and null is returned.
        /// </summary>
        public static VisualInstance PutEdit(ItemInstance obj, bool putInEditMode, VisualInstance visualInstance, object parameter)
        {
            VisualInstance inst = null;
            TreeViewPresenterService pres = null;
            if (obj != null)
            {
                // Finds the visual that shows the item, starting from the given visual.
                inst = SelectionService.FindVisualInstancesForItemInstance(visualInstance, obj, true);
                pres = visualInstance.FindService<PresenterService>(true) as TreeViewPresenterService;
                if (pres != null)
                {
                    // In a tree presenter the parent node is expanded so the new item is visible
                    // before it is selected.
                    TreeNode.ExpandNode(pres, obj.Parent, false);
                }

                var service = visualInstance.ProjectInstance.GetService<SelectionService>();
                service.SetCurrentVisuals(new[] { inst }, SelectionTypes.Replace, true);
            }
            // Edit mode runs only when the item's visual was found and carries this service.
            if (putInEditMode && inst != null)
            {
                var svc = inst.GetService<VisualElementEditService>();
                if (svc != null)
                {
                    var res = svc.Edit(obj, parameter);
                    // The presenter's root collection is reset after the dialog so the tree
                    // reflects edits made in it.
                    if (pres != null)
                        pres._originalRoots.ResetCollection();
                    // A false dialog result returns null, which makes AddItem roll back. A null
                    // result (no dialog service) keeps the visual.
                    if (res != null && !res.Value)
                        return null;
                }
            }
            return inst;
        }

        #region Rename

        /// <summary>
        /// Rename is allowed only when a selection service exists and no selected item has a
        /// read-only display name. An empty selection counts as allowed.
        /// </summary>
        protected bool CanRename()
        {
            var selection = VisualInstance.ProjectInstance.GetService<SelectionService>();
            if (selection != null)
            {
                foreach (var item in selection.CurrentSelection)
                {
                    if (item.Properties != null)
                    {
                        if (item.Properties.PropertiesPresenterObject.IsReadonly(CommonProperties.DisplayName.TypeName))
                            return false;
                    }
                }
                return true;
            }
            return false;
        }

        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Событие классов, реализующих INotifyPropertyChanged, уведомляющее об изменении свойства
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Оповещение об изменении значения свойства
        /// </summary>
        protected void NotifyPropertyChanged(string name)
        {
            // The null check skips raising the event when nothing is subscribed.
            if (PropertyChanged != null)
                PropertyChanged.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

        /// <summary>
        /// Has no work to do here; it is virtual so derived services can release their own
        /// resources.
        /// </summary>
        public virtual void Dispose() { }
    }
}
