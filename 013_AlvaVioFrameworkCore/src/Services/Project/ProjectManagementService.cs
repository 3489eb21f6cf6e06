/*
 * Hands out unique numeric item ids from a bounded counter, creates items and links in a project,
 * seeds a newly created project and audits a project's structure. When the service attaches to its
 * project it subscribes to project events. On creation it makes an item of the configured root
 * type, stamps config and program versions on the root, then runs the configured init commands
 * followed by those in the public field. On loading it retypes the root if needed. CheckProject
 * walks every item inside an optional undo transaction, collecting error strings and, when asked,
 * repairing what it finds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization.Json;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.Services.Project
{
    /// <summary>
    /// Event payload pairing the previously selected items with the newly selected ones; the
    /// constructor stores both array references as given.
    /// </summary>
    public class SelectionChangeEvents : EventArgs
    {
        #region Public fields

        public ItemInstance[] OldItems;
        public ItemInstance[] NewItems;

        #endregion

        public SelectionChangeEvents(ItemInstance[] oldit, ItemInstance[] newit)
        {
            OldItems = oldit;
            NewItems = newit;
        }
    }

    [DisplayName("Управление проектом")]
    [ServiceDefinition(typeof(ProjectManagementServiceConfig), LoadOrder = 5)]
    public class ProjectManagementService : ProjectService
    {
        #region Public fields

        /// <summary>
        /// Extra commands run on project creation after the ones from the config, each against
        /// every item its path matches from the root; null skips them.
        /// </summary>
        public ItemServiceCommand[] InitCommands;
        #endregion

        /// <summary>
        /// Waits until the counter is below the limit, then returns the counter and increments it.
        /// For example, after SetNextId(5, 10), calls return 5 through 9, and the sixth call waits
        /// because 10 &lt; 10 is false. An exception is thrown if the wait reports failure.
        /// </summary>
        public long GenerateId()
        {
            if (!Utils.WaitForCondition(() => _nextId < _maxId, TimeSpan.MaxValue))
                throw new InvalidOperationException("Невозможно выделить новый Id. MaxId = " + _maxId);
            return _nextId++;
        }

        public ProjectManagementServiceConfig Config
        {
            get { return (ProjectManagementServiceConfig) ServiceConfig; }
        }

        /// <summary>
        ///     Назначить следующее и максимальное значение Id элемента
        /// </summary>
        private long _nextId = 1, _maxId = long.MaxValue;

        #region Public properties

        /// <summary>
        /// Number of ids still available: with next 5 and max 10 this gives 5.
        /// </summary>
        public long FreeNextId
        {
            get { return _maxId - _nextId; }
        }

        #endregion

        /// <summary>
        /// Replaces both bounds without any check, so later ids start at nextId regardless of ids
        /// already issued or of whether nextId is below maxId.
        /// </summary>
        public void SetNextId(long nextId, long maxId)
        {
            _nextId = nextId;
            _maxId = maxId;
        }

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            // Routes project lifecycle notifications to the handler below once the service is
            // attached to its ProjectInstance.
            ProjectInstance.ProjectEvent += ProjectInstance_ProjectEvent;
        }

        /// <summary>
        /// On Creating, the steps run in this order: the root item is created and stamped, then
        /// config init commands run, then the field's init commands run. Each command path is
        /// resolved from RootItem.
        /// </summary>
        private void ProjectInstance_ProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            if (e.Action == NotifyProjectAction.Creating)
            {
                if (Config.RootItemType != null)
                {
                    CreateItem(Config.RootItemType);

                    // После создания записываем время обновления конфига, чтобы не было сообщения об обновлении конфига после создания
                    DateTime configTimestamp = TypesManager.GetConfigTimestamp(TypesManager.Instance.ConfigPath).ToLocalTime();
                    // The config timestamp is converted to local time and written with the
                    // invariant culture, so the stored text does not depend on the machine's
                    // locale.
                    ProjectInstance.RootItem.SetProperty(CommonProperties.ConfigVersion, configTimestamp.ToString(CultureInfo.InvariantCulture));
                    ProjectInstance.RootItem.SetProperty(CommonProperties.ProgramVersion, ApplicationHlp.AssemblyCurrentVersion.ToString());
                }

                if (Config.InitCommands != null)
                {
                    // A path may match several items, and each match gets the command; items whose
                    // service is missing or is not a ServiceBase are skipped silently.
                    foreach (var initCommand in Config.InitCommands)
                        foreach (var instance in initCommand.ItemPath.FindMultiple(ProjectInstance.RootItem))
                        {
                            var service = instance.GetService(initCommand.ServiceType) as ServiceBase;
                            if (service != null)
                                service.ExecuteCommand(initCommand.CommandName, initCommand.CommandParameter);
                        }
                }

                if (InitCommands != null)
                {
                    foreach (var initCommand in InitCommands)
                        foreach (var instance in initCommand.ItemPath.FindMultiple(ProjectInstance.RootItem))
                        {
                            var service = instance.GetService(initCommand.ServiceType) as ServiceBase;
                            if (service != null)
                                service.ExecuteCommand(initCommand.CommandName, initCommand.CommandParameter);
                        }
                }
            }

            // On Loading, a root whose type does not satisfy Is for the configured root type is
            // converted to it; otherwise the root is left alone.
            if (e.Action == NotifyProjectAction.Loading && Config.RootItemType != null)
                if (!ProjectInstance.RootItem.ItemType.Is(Config.RootItemType))
                    ProjectInstance.RootItem.ChangeItemType(Config.RootItemType);
        }

        /// <summary>
        ///     Создание нового элемента без привязки к родителю (и, следовательно, добавления в структуру проекта)
        /// </summary>
        public ItemInstance CreateItem(ItemType itemType)
        {
            return CreateItem(itemType, true);
        }

        /// <summary>
        /// Builds the instance, gives it a fresh id and registers it with the project, but does not
        /// attach it under a parent; with fireEvent false, OnCreated is not raised.
        /// </summary>
        public ItemInstance CreateItem(ItemType itemType, bool fireEvent)
        {
            var item = itemType.CreateItemInstance(ProjectInstance);
            item.Id = GenerateId();
            ProjectInstance.AddItem(item);
            if (fireEvent)
                item.OnCreated();
            return item;
        }

        /// <summary>
        /// Represents a link as a child item of LinkParent. Source is linked to the new item by
        /// InLinkType and the item to Target by OutLinkType. The item is named "L" followed by the
        /// source path, "$" and the target path, both relative to LinkParent's parent, with slashes
        /// turned into underscores. For example, paths "A/B" and "C" give "LA_B$C". Finally, Source
        /// is told its Links changed.
        /// </summary>
        public ItemInstance AddLinkAsItemInstance(ItemInstance LinkParent, ItemType type,
            LinkType InLinkType, LinkType OutLinkType, ItemInstance Source, ItemInstance Target)
        {
            var instance = LinkParent.ManagementService.InsertChild(type);
            AddLink(InLinkType, Source, instance);
            AddLink(OutLinkType, instance, Target);
            var refName = string.Format("L{0}${1}", LinkParent.Parent.GetRelativePath(Source, false),
                LinkParent.Parent.GetRelativePath(Target, false));
            refName = refName.Replace('/', '_');
            instance.SetProperty(CommonProperties.RefName, refName);
            Source.NotifyPropertyChanged("Links");
            return instance;
        }

        /// <summary>
        ///     Создание связи между объектами. Метод проверяет корректность создаваемой связи
        /// </summary>
        public void AddLink(LinkType linkType, ItemInstance source, ItemInstance target)
        {
            ProjectInstance.AddLink(linkType, source, target, false);
        }

        /// <summary>
        ///     Проверка корректности проекта
        /// </summary>
        public List<string> CheckProject(bool correctErrors)
        {
            // Errors found by the store service come first in the returned list.
            var errors = new List<string>();
            ProjectInstance.StoreProjectService.CheckProject(correctErrors, errors);
            // All items are loaded before the snapshot, so unloaded items are checked too.
            ProjectInstance.RequestAllItems();
            // A transaction is opened only when correcting, so all repairs can be committed
            // together or rolled back.
            var trans = correctErrors ? ProjectInstance.ActionManager.CreateTransaction(Resources.ProjectManagementService_CheckProject_Корректировка_проекта) : null;
            try
            {
                // The work runs over a snapshot because repairs remove or delete items while the
                // loop is running.
                ItemInstance[] items = ProjectInstance.GetAllItems().ToArray();

                for (int index = 0; index < items.Length; index++)
                {
                    ItemInstance item = items[index];
                    // Items disposed by an earlier repair in this pass are skipped.
                    if (item.Disposed)
                        continue;
                    try
                    {
                        if (correctErrors)
                        {
                            // With correction on, uninitialised items are removed and not checked
                            // further.
                            if (!item.Inited)
                            {
                                ProjectInstance.RemoveItem(item);
                                continue;
                            }

                            // Each forward-link target that is not initialised gets one load
                            // attempt; if it is still uninitialised, it is dropped from the link
                            // collection. The inner ToArray makes that removal safe while
                            // iterating.
                            foreach (var allLinks in item.GetAllLinksInternal(LinkDirection.Forward))
                                foreach (ItemInstance itemInstance in allLinks.Value.ToArray())
                                    if (!itemInstance.Inited)
                                    {
                                        ProjectInstance.RequestItems(new[] { itemInstance }, null, true);
                                        if (!itemInstance.Inited)
                                        {
                                            string text = string.Format(Resources.ProjectManagementService_CheckProject_Удаление_элемента_загруженной_связи__0____1____2_, item.FullNameWithIdType, allLinks.Key.TypeName, itemInstance.Id);
                                            TimedTrace.WriteTimed(text);
                                            allLinks.Value.Remove(itemInstance);
                                        }
                                    }
                        }
                        // The Own links are followed backwards up to the root. An owner missing at
                        // any level is reported, and when correcting, that ancestor is marked
                        // invalid and the item being analysed is deleted. The root itself skips
                        // this loop.
                        for (var parent = item; parent != ProjectInstance.RootItem; )
                        {
                            var nextParent = parent.GetLinksCollection(CommonLinks.Own, LinkDirection.Backward).FirstOrDefault();
                            if (nextParent == null)
                            {
                                string error = string.Format(
                                    "Элемент {0} не имеет родителя (при анализе {1})", parent, item);
                                errors.Add(error);
                                TimedTrace.WriteTimed(error);
                                if (correctErrors)
                                {
                                    parent.IsInvalid = true;
                                    item.ManagementService.Delete();
                                }
                                break;
                            }
                            parent = nextParent;
                        }

                        // Each child must hold a distinct SiblingIndex in the range [0, count).
                        var childs = item.Childs;
                        var childsMap = new ItemInstance[childs.Count];

                        // Children with an index that is too large or already taken are queued in
                        // the order they are met.
                        var extraItems = new Queue<ItemInstance>();
                        foreach (var child in childs)
                        {
                            int childIndex = child.SiblingIndex;
                            if (childIndex >= childs.Count)
                            {
                                errors.Add(string.Format("{0} : SiblingIndex {1} > ChildsCount {2}", child, childIndex, childs.Count));
                                extraItems.Enqueue(child);
                                continue;
                            }
                            if (childsMap[childIndex] != null)
                            {
                                errors.Add(string.Format("Элементы {0} и {1} имеют одинаковый SiblingIndex : {2}", childsMap[childIndex], child, childIndex));
                                extraItems.Enqueue(child);
                            }
                            else
                                childsMap[childIndex] = child;
                        }
                        // Empty slots are filled in ascending order from the queue. Every in-range
                        // child takes one slot, so the number of gaps equals the queue length. For
                        // example, indexes 0, 2 and 2 leave slot 1 empty, and the second child
                        // with index 2 is renumbered to 1.
                        if (correctErrors && extraItems.Count > 0)
                        {
                            for (int i = 0; i < childs.Count; i++)
                                if (childsMap[i] == null)
                                {
                                    childsMap[i] = extraItems.Dequeue();
                                    childsMap[i].SetPropertyInternal(CommonProperties.SiblingIndex, i, -1L, true, true, null);
                                }
                        }

                        // Outgoing links are grouped by type; for SingleTarget types, every link
                        // after the first is reported and, when correcting, deleted.
                        foreach (var duplicationLinkGroup in item.Links.ToArray().Where(link => link.Source == item).GroupBy(link => link.LinkType))
                        {
                            if (duplicationLinkGroup.Count() != 1 && duplicationLinkGroup.Key.SingleTarget)
                                foreach (var duplicationLink in duplicationLinkGroup.Skip(1))
                                {
                                    string error = string.Format(
                                        "Лишнее отношение {0} '{1}' {2}", duplicationLink.Source.FullNameWithId, duplicationLink.LinkType.DisplayName, duplicationLink.Target.FullNameWithId);
                                    errors.Add(error);
                                    TimedTrace.WriteTimed(error);
                                    if (correctErrors)
                                        ProjectInstance.DeleteLink(duplicationLink.LinkType, duplicationLink.Source, duplicationLink.Target);
                                }
                        }
                        // This mirrors the pass above for incoming links whose type is
                        // SingleSource.
                        foreach (var duplicationLinkGroup in item.Links.ToArray().Where(link => link.Target == item).GroupBy(link => link.LinkType))
                        {
                            if (duplicationLinkGroup.Count() != 1 && duplicationLinkGroup.Key.SingleSource)
                                foreach (var duplicationLink in duplicationLinkGroup.Skip(1))
                                {
                                    string error = string.Format(
                                        "Лишнее отношение {0} '{1}' {2}", duplicationLink.Source.FullNameWithId, duplicationLink.LinkType.DisplayName, duplicationLink.Target.FullNameWithId);
                                    errors.Add(error);
                                    TimedTrace.WriteTimed(error);
                                    if (correctErrors)
                                        ProjectInstance.DeleteLink(duplicationLink.LinkType, duplicationLink.Source, duplicationLink.Target);
                                }
                        }
                    }
                    catch (Exception e)
                    {
                        // If the checks throw, an uninitialised item is removed when correcting;
                        // otherwise the exception message is recorded against the item.
                        if (!item.Inited & correctErrors)
                            ProjectInstance.RemoveItem(item);
                        else
                            errors.Add(item + " : " + e.Message);
                    }
                }

                // Subscribers receive the same flag and list, so they can add findings and make
                // their own repairs inside the open transaction.
                ProjectInstance.InvokeProjectChecking(new NotifyProjectCheckingEventArgs(correctErrors, errors));

                // The commit happens after the event, so subscriber changes are part of the same
                // transaction.
                if (trans != null)
                    trans.Commit();
            }
            catch (Exception)
            {
                // Any failure rolls back every repair and rethrows, so no list is returned.
                if (trans != null)
                    trans.Rollback();
                throw;
            }
            // The full error list is logged with one entry per line.
            TimedTrace.WriteTimed("CheckProject(" + correctErrors + ") : \n" + errors.GetArrayString(separator: "\n"));
            return errors;
        }

        public bool HasFeauture(string feauture)
        {
            // A missing feature list means no features are supported.
            if (Config.SupportedFeatures == null)
                return false;
            return Config.SupportedFeatures.Contains(feauture);
        }

        public bool IsHMI
        {
            get { return HasFeauture("HMI"); }
        }
    }

    public class ProjectService : ServiceBase
    {
        public ProjectInstance ProjectInstance
        {
            // Explicit cast: throws InvalidCastException if the attached instance is not a
            // ProjectInstance.
            get { return (ProjectInstance) Instance; }
        }
    }
}
