using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.DbStore.Properties;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;
using AlvaVio.Library;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl
{
    /// <summary>
    /// Транзакция истории версий (таблица TRANS_LOG). Ее изменения (элементы, отношения, свойства)
    /// читаются из TRANS_* при первом обращении (CheckLoaded). Транзакция, еще стоящая в очереди
    /// записи, хранит свою запись в PendingEntry до ее фиксации.
    /// </summary>
    public class TransactionInfo
    {
        public readonly DbStoreVersionControlService Service;
        public long TransId;
        public string Name;
        public DateTime CommitTime;
        public int Flags;

        /// <summary>
        /// Запись, еще не зафиксированная потоком хранилища
        /// </summary>
        public TransactionEntry PendingEntry;

        private bool _loaded;
        private bool _allValuesLoaded;

        public List<ItemData> AddedItems { get; private set; }
        public List<ItemData> RemovedItems { get; private set; }
        public List<ItemData> ChangedItems { get; private set; }
        public List<LinkData> AddedLinks { get; private set; }
        public List<LinkData> RemovedLinks { get; private set; }
        public List<PropertyData> Properties { get; private set; }

        public TransactionInfo(DbStoreVersionControlService service, long transId, string name, DateTime commitTime, int flags)
        {
            Service = service;
            TransId = transId;
            Name = name;
            CommitTime = commitTime;
            Flags = flags;
        }

        /// <summary>
        /// Ждет фиксации записи в базе и берет из нее номер и время транзакции
        /// </summary>
        public void WaitWhileCommited()
        {
            var entry = PendingEntry;
            if (entry == null)
                return;
            Utils.WaitForCondition(() => entry.CommitTime != default(DateTime) || Service.DbStoreService.Corrupted, TimeSpan.MaxValue);
            TransId = entry.TransactionId;
            CommitTime = entry.CommitTime;
            PendingEntry = null;
        }

        /// <summary>
        /// Читает изменения транзакции; значения BLOB-свойств читаются только при loadAllValues
        /// </summary>
        public void CheckLoaded(bool loadAllValues)
        {
            WaitWhileCommited();
            if (_loaded && (_allValuesLoaded || !loadAllValues))
                return;
            var items = Service.ReadTransactionItems(TransId, false);
            AddedItems = items.Where(item => item.ActionType == EntryActionType.Add).ToList();
            RemovedItems = items.Where(item => item.ActionType == EntryActionType.Remove).ToList();
            ChangedItems = items.Where(item => item.ActionType == EntryActionType.Change).ToList();
            var links = Service.ReadTransactionLinks(TransId, false);
            AddedLinks = links.Where(link => link.ActionType == EntryActionType.Add).ToList();
            RemovedLinks = links.Where(link => link.ActionType == EntryActionType.Remove).ToList();
            Properties = Service.ReadTransactionProps(TransId, false, loadAllValues);
            _loaded = true;
            _allValuesLoaded = loadAllValues;
        }

        /// <summary>
        /// Группы изменений транзакции для дерева истории версий (непустые)
        /// </summary>
        public IEnumerable<Pair<string, IList>> Childs
        {
            get
            {
                CheckLoaded(false);
                var groups = new[]
                {
                    new Pair<string, IList>(Resources.TransactionInfo_Childs_Добавленные_элементы, AddedItems),
                    new Pair<string, IList>(Resources.TransactionInfo_Childs_Удаленные_элементы, RemovedItems),
                    new Pair<string, IList>(Resources.TransactionInfo_Childs_Измененные_элементы, ChangedItems),
                    new Pair<string, IList>(Resources.TransactionInfo_Childs_Добавленные_отношения, AddedLinks),
                    new Pair<string, IList>(Resources.TransactionInfo_Childs_Удаленные_отношения, RemovedLinks),
                    new Pair<string, IList>(Resources.TransactionInfo_Childs_Свойства, Properties),
                };
                return groups.Where(group => group.Second.Count > 0).ToList();
            }
        }

        /// <summary>
        /// Возврат проекта к состоянию перед этой транзакцией
        /// </summary>
        public void Revert()
        {
            Service.RevertToOldState(this, true);
        }

        public override string ToString()
        {
            return string.Format("{0} ({1} Id={2})", Name, CommitTime.ToLocalTime(), TransId);
        }
    }
}
