/*
 * Keeps the version history of a database-backed store: it caches the session list and the last
 * committed transaction, opens a database driver lazily, and replays a stored transaction onto the
 * in-memory project. Store and project events keep this state current. A commit marks the first
 * unsaved transaction and clears the cached last-transaction info. A project load clears the
 * unsaved marker. Detaching the project drops the sessions and disposes the driver. A revert is
 * recorded as an undoable action through the project's action manager, and a transaction read back
 * from the database is applied in a fixed order ending with a validity check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.DbStore.Properties;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl
{

    [ServiceRegisterType(typeof(DbStoreVersionControlService))]
    public abstract class DbStoreVersionControlService : StoreServiceBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Created on first access to Driver, and disposed and cleared again by CloseDriver or on
        /// project detach.
        /// </summary>
        private DbDriver _driver;

        protected DbDriver Driver
        {
            get
            {
                // The lock makes concurrent first accesses share one driver rather than each
                // opening its own.
                lock (this)
                {
                    if (_driver == null)
                        _driver = DbStoreService.GetDriver();
                    return _driver;
                }
            }
        }

        public DbStoreService DbStoreService
        {
            get { return (DbStoreService)StoreInstance.GetService<StoreService>(); }
        }

        protected override void OnInstanceAttached()
        {
            base.OnInstanceAttached();
            StoreInstance.StoreEvent += StoreInstance_StoreEvent;
            StoreInstance.ProjectEvent += StoreInstance_ProjectEvent;
            // The commit handler keeps FirstUnSavedTrans and the cached last-transaction info in
            // step with what has been written.
            DbStoreService.TransactionCommited += DbStoreService_TransactionCommited;
        }

        private void StoreInstance_ProjectEvent(object sender, NotifyProjectEventEventArgs e)
        {
            if (e.Action == NotifyProjectAction.Load)
            {
                FirstUnSavedTrans = null;
            }
        }

        /// <summary>
        /// Only the first commit after a reset becomes FirstUnSavedTrans; later commits leave it
        /// unchanged. Every commit clears the cached last-transaction info, so the next
        /// GetLastTransInfo reads it again.
        /// </summary>
        private void DbStoreService_TransactionCommited(TransactionEntry trans)
        {
            if (_firstUnSavedTrans == null)
            {
                // The commit time is DateTime.MinValue and the entry is attached as PendingEntry,
                // which RevertToOldState waits on through WaitWhileCommited.
                _firstUnSavedTrans = new TransactionInfo(this, trans.TransactionId, trans.Name, DateTime.MinValue, 0) { PendingEntry = trans };
            }
            if (_lastTransInfo != null)
            {
                _lastTransInfo = null;
            }
        }

        protected virtual void StoreInstance_StoreEvent(object sender, NotifyStoreEventEventArgs e)
        {
            if (e.Action == NotifyStoreAction.AfterProjectDetached)
            {
                // This also raises PropertyChanged for Sessions, so bound views refresh.
                ResetSessions();
                if (_driver != null)
                {
                    _driver.Dispose();
                    _driver = null;
                }
            }
        }

        /// <summary>
        /// Закрывает соединение с базой; следующее обращение к Driver открывает новое
        /// </summary>
        internal void CloseDriver()
        {
            lock (this)
            {
                if (_driver != null)
                {
                    _driver.Dispose();
                    _driver = null;
                }
            }
        }

        /// <summary>
        /// Null means not yet read; ResetSessions sets it back to null to force a re-read.
        /// </summary>
        private List<SessionInfo> _sessions;

        public List<SessionInfo> Sessions
        {
            get { return GetAllSessions(); }
        }

        public List<SessionInfo> GetAllSessions()
        {
            if (_sessions == null)
            {
                _sessions = ReadSessions();
            }
            return _sessions;
        }

        private TransactionInfo _firstUnSavedTrans;

        public TransactionInfo FirstUnSavedTrans
        {
            get { return _firstUnSavedTrans; }
            set { _firstUnSavedTrans = value; }
        }

        private TransactionLiteInfo _lastTransInfo;

        /// <summary>
        /// The result is cached until the next commit clears it.
        /// </summary>
        public TransactionLiteInfo GetLastTransInfo()
        {
            lock (this)
            {
                if (_lastTransInfo == null)
                    _lastTransInfo = ReadLastTransInfo();
                return _lastTransInfo;
            }
        }

        /// <summary>
        /// Set only by ReadLastTransInfoOnOpen; while null, GetLastTransInfoOnOpen falls back to
        /// the current last transaction.
        /// </summary>
        private TransactionLiteInfo _lastTransInfoOnOpen;

        public TransactionLiteInfo GetLastTransInfoOnOpen()
        {
            return _lastTransInfoOnOpen ?? GetLastTransInfo();
        }

        protected abstract List<SessionInfo> ReadSessions();

        public abstract TransactionLiteInfo ReadLastTransInfo();
        public abstract List<TransactionInfo> ReadTransactions(int sessionId);
        public abstract List<ItemData> ReadTransactionItems(long transId, bool onlyLoaded);
        public abstract List<LinkData> ReadTransactionLinks(long transId, bool onlyLoaded);
        public abstract List<PropertyData> ReadTransactionProps(long transId, bool onlyLoaded, bool loadAllValues);
        public abstract void ClearTransactionsInfo(long minTransId, long maxTransId, bool clearUsers = false);

        public abstract TransactionInfo ReadTransaction(long newTransId);


        /// <summary>
        /// A lightweight pair of transaction id and commit time; ToString shows the time in local
        /// time.
        /// </summary>
        public class TransactionLiteInfo
        {
            public long TransId;
            public DateTime CommitTime;

            public override string ToString()
            {
                return string.Format("{0} ({1})", TransId, CommitTime.ToLocalTime());
            }
        }


        /// <summary>
        /// Transaction ids 0 and 1 are rejected, and id 1 is the project's initialization. With
        /// refreshProject true, the call waits for the action to complete and then fires the
        /// after-action notification. With it false, the last RecordAction flag is true instead.
        /// </summary>
        public void RevertToOldState(TransactionInfo transInfo, bool refreshProject)
        {
            // The commit must finish first, because the id checked next may still be pending.
            transInfo.WaitWhileCommited();
            if (transInfo.TransId == 0)
                throw new InvalidOperationException("TransId == 0");
            if (transInfo.TransId == 1)
                throw new InvalidOperationException(Resources.DbStoreVersionControlService_RevertToOldState_Нельзя_отменить_инициализацию_проекта);
            string str = string.Format("Возврат к состоянию перед : {0} ({1} Id={2})", transInfo.Name, transInfo.CommitTime, transInfo.TransId);
            VersionControlAction act = new VersionControlAction(VersionControlActionType.RevertToOldTrans, refreshProject, this, str);
            act.OldTransId = transInfo.TransId;
            ProjectInstance.ActionManager.RecordAction(act, true, !refreshProject);
            if (refreshProject)
            {
                act.WaitCompleted();
                ProjectInstance.ActionManager.FireAfterActionDone();
            }
        }

        /// <summary>
        /// Reads the transaction and forces it fully loaded before replaying it.
        /// </summary>
        internal void ApplyTransToProject(long transId)
        {
            var trans = ReadTransaction(transId);
            trans.CheckLoaded(true);
            ApplyTransToProject(trans);
        }

        private void ApplyTransToProject(TransactionInfo trans)
        {
            // objToInit holds items created here by id. deleteToFlow holds removed ids. addToFlow
            // maps an Own-link target to its owner. addToFlowInited holds the targets that will
            // actually be created.
            Dictionary<long, ItemInstance> objToInit = new Dictionary<long, ItemInstance>();
            HashSet<long> deleteToFlow = new HashSet<long>();
            Dictionary<long, long> addToFlow = new Dictionary<long, long>();
            HashSet<long> addToFlowInited = new HashSet<long>();

            // сперва создаем, потобы линки корректно удалялись
            foreach(LinkData link in trans.AddedLinks)
            {
                // Only Own links decide creation. A target is created right away if its owner is
                // cached and initialized; otherwise it waits on its owner.
                if (link.LinkType == CommonLinks.Own)
                {
                    var source = ProjectInstance.TryGetItemByIdFromCache(link.SourceId);
                    if (source != null && source.Inited)
                        addToFlowInited.Add(link.TargetId);
                    else
                        addToFlow[link.TargetId] = link.SourceId;
                }
            }
            // Repeats until nothing changes, so ownership spreads down chains. With A initialized,
            // A→B and B→C: B is marked in the first loop, and C is marked in this loop because B
            // is marked.
            bool anyChanged;
            do
            {
                anyChanged = false;
                foreach (var key in addToFlow)
                {
                    if (!addToFlowInited.Contains(key.Key)
                        && addToFlowInited.Contains(key.Value))
                    {
                        addToFlowInited.Add(key.Key);
                        anyChanged = true;
                    }
                }
            } while (anyChanged);

            // Added items that are not reachable from an initialized owner are not created.
            foreach (ItemData item in trans.AddedItems)
            {
                if(addToFlowInited.Contains(item.ItemId))
                {
                    ItemInstance obj = item.ItemType.CreateItemInstance(ProjectInstance);
                    obj.Id = item.ItemId;
                    objToInit.Add(obj.Id, obj);
                    ProjectInstance.AddItem(obj, false);
                }

            }

            // Links are removed only when both ends are in the cache. This runs after creation,
            // which the comment above ties to correct link deletion.
            foreach (LinkData link in trans.RemovedLinks)
            {
                ItemInstance source = ProjectInstance.TryGetItemByIdFromCache(link.SourceId);
                ItemInstance target = ProjectInstance.TryGetItemByIdFromCache(link.TargetId);
                if (source != null && target != null)
                    ProjectInstance.DeleteLink(link.LinkType, source, target, true, false);
            }

            foreach (ItemData item in trans.RemovedItems)
            {
                deleteToFlow.Add(item.ItemId);
                var obj = ProjectInstance.TryGetItemByIdFromCache(item.ItemId);
                if (obj != null)
                    ProjectInstance.RemoveItem(obj, false);
            }

            // Changes the item type of cached items only.
            foreach (ItemData item in trans.ChangedItems)
            {
                var obj = ProjectInstance.TryGetItemByIdFromCache(item.ItemId);
                if (obj != null)
                    obj.ChangeItemType(item.ItemType, false, true);
            }

            // Properties are skipped for removed items. Newly created objects are looked up first,
            // then the cache, and values are set only on initialized objects.
            foreach (PropertyData prop in trans.Properties)
            {
                if (!deleteToFlow.Contains(prop.ItemId))
                {
                    ItemInstance objChanged;
                    if (!objToInit.TryGetValue(prop.ItemId, out objChanged))
                        objChanged = ProjectInstance.TryGetItemByIdFromCache(prop.ItemId);
                    if (objChanged != null && objChanged.Inited)
                        objChanged.SetPropertyInternal(prop.PropertyType, prop.NewValue, -1, false, true);
                }
            }

            // A link is added when at least one end is cached, and ItemById resolves both ends.
            foreach (LinkData link in trans.AddedLinks)
            {
                if (ProjectInstance.TryGetItemByIdFromCache(link.SourceId) != null
                    || ProjectInstance.TryGetItemByIdFromCache(link.TargetId) != null)
                {
                    ItemInstance source = ProjectInstance.ItemById(link.SourceId);
                    ItemInstance target = ProjectInstance.ItemById(link.TargetId);
                    ProjectInstance.AddLink(link.LinkType, source, target, true, false);
                }
            }

            // Runs after all the steps, so it checks the final state rather than any intermediate
            // one.
            ProjectInstance.AssertValid();
        }

        public void ResetSessions()
        {
            _sessions = null;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Sessions"));
        }

        /// <summary>
        /// Stores the last transaction as of opening, but only when a project is attached.
        /// </summary>
        internal void ReadLastTransInfoOnOpen()
        {
            if (StoreInstance?.ProjectInstance != null)
            {
                _lastTransInfoOnOpen = ReadLastTransInfo();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
