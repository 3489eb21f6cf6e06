/*
 * Persists change transactions for items, links, properties, the clipboard and version control
 * into a Firebird database, and loads items back with their properties and links. WriteTransaction
 * first dumps large batches into fixed-width binary files and mounts them as external tables.
 * Inside one database transaction it then either copies an earlier transaction for undo and redo
 * or inserts the change rows, records clipboard operations and calls COMMIT_TRANS. Its finally
 * block drops the external tables and releases waiting clipboard and version-control actions,
 * whether or not the commit succeeded. Reading fills the T_READING_ITEMS work table through stored
 * procedures, builds item instances, and attaches properties from the three property tables and
 * links from both directions. The shared pending type-id list and removed-item set are cleared
 * only after a successful commit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

using FirebirdSql.Data.FirebirdClient;

using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project.UndoRedo;
using AlvaVio.Framework.Core.Services.Project.Clipboard;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore
{
    /// <summary>
    /// Firebird implementation of the store thread. It overrides the write, read, id-allocation and
    /// loaded-list hooks of DbStoreThread with Firebird SQL, generators and stored procedures, and
    /// it owns the temporary data files used for bulk writes.
    /// </summary>
    public class FirebirdStoreThread : DbStoreThread
    {
        /// <summary>
        /// Scale factor for numeric values written to external files. 10^9 matches the nine decimal
        /// places of the NUMERIC(18,9) column, so 2.5 is written as the 64-bit integer 2500000000,
        /// the scaled integer form in which Firebird keeps NUMERIC(18,9).
        /// </summary>
        private const long NumPropertyValueMultiplier = 1000000000;

        /// <summary>
        /// Base path of this thread's external data files, taken once from a temporary file name.
        /// Every bulk file is this path plus a suffix, and the same path is written into the quoted
        /// file name of CREATE TABLE ... EXTERNAL statements.
        /// </summary>
        private readonly string _dataFile;
        private const string ItemsDataFileSuffix = "_items";
        /// <summary>
        /// Property files get this suffix followed by the numeric index of their StoreValueType,
        /// for example _props0 for index 0, so each value type has its own file.
        /// </summary>
        private const string PropsDataFileSuffix = "_props";
        private const string LinksDataFileSuffix = "_links";

        #region Ограничения

        /// <summary>
        /// Batch size at which a collection is written through an external file and INSERT ...
        /// SELECT instead of one parameterised INSERT per row. With the default of 10, nine items
        /// use nine INSERT statements and ten items use one file. WriteTransaction, WriteItemsData,
        /// WriteLinksData and WritePropertiesData each compare against this value during a single
        /// write, and it is public, static and shared by all instances.
        /// </summary>
        public static int MinCountForExtTables = 10;

        #endregion

        /// <summary>
        /// Creates the Firebird driver that the Driver property casts back to, and fixes the
        /// temporary base path of this thread's data files for its whole lifetime.
        /// </summary>
        public FirebirdStoreThread(DbStoreService storeService)
            : base(storeService)
        {
            _driver = new FirebirdDriver();
            _dataFile = ApplicationHlp.GetASCIITempFileName();
        }

        /// <summary>
        /// Recreates the directory of the data files if it no longer exists. It is called right
        /// before each file is written, so a temporary directory removed between transactions does
        /// not make File.Open fail.
        /// </summary>
        private void CheckDataFileDir()
        {
            string dir = Path.GetDirectoryName(_dataFile);
            if (!Directory.Exists(dir))
                Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// After the base disposal, deletes the item file, the link file and a property file for
        /// every type index, whether or not a file was ever made for that index. Failures are only
        /// traced, so disposal does not throw from this part.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            try
            {
                FileHlp.DeleteIfExists(_dataFile + ItemsDataFileSuffix);
                FileHlp.DeleteIfExists(_dataFile + LinksDataFileSuffix);
                for (int i = 0; i < PropertyTypesCount; i++)
                    FileHlp.DeleteIfExists(_dataFile + PropsDataFileSuffix + i);                
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, _dataFile);
            }
        }

        /// <summary>
        /// Typed view of the base driver, valid because the constructor stores a FirebirdDriver.
        /// </summary>
        private FirebirdDriver Driver
        {
            get { return (FirebirdDriver)_driver; }
        }

        #region Запись транзакции

        /// <summary>
        /// Writes one transaction in three phases. Before the database transaction starts, each
        /// collection that reaches MinCountForExtTables is dumped to a binary file and mounted as
        /// an external table. Inside the transaction the rows are inserted, clipboard operations
        /// are recorded and COMMIT_TRANS is run; any exception rolls back and is rethrown. The
        /// finally block drops exactly the tables that were created, using the same conditions, and
        /// completes clipboard and version-control waits even after a failure.
        /// </summary>
        protected override void WriteTransaction(TransactionEntry trans)
        {
            // Property changes split by value type and indexed by the StoreValueType number. The
            // array stays null when the transaction has no property changes, and later uses check
            // the property count before indexing it.
            List<PropertyData>[] propsDataByValueTypes = null;
            if (trans.PropertiesData.Count > 0)
            {
                propsDataByValueTypes = new List<PropertyData>[PropertyTypesCount];
                for (int i = 0; i < PropertyTypesCount; i++)
                {
                    // Each index i is cast to StoreValueType, so bucket i holds the changes whose
                    // ValueType has that numeric value. A change whose value type lies outside
                    // 0..PropertyTypesCount-1 lands in no bucket and is not written.
                    propsDataByValueTypes[i] =
                        trans.PropertiesData.Where(data => data.ValueType == (StoreValueType)i).ToList();
                }
            }

            // Items file layout, one fixed-size record per item: ItemId as 8 bytes, then the new
            // and old type ids (read back as INTEGER), then the action as 2 bytes. The write order
            // must match the column list passed to CreateDataFile below, because Firebird reads
            // external files by position.
            if (trans.ItemsData.Count >= MinCountForExtTables)
            {
                CheckDataFileDir();

                // Any file left by an earlier transaction is deleted first, with retries, before a
                // fresh one is created.
                DeleteDataFile(_dataFile + ItemsDataFileSuffix);
                using (BinaryWriter fileWriter = new BinaryWriter(File.Open(_dataFile + ItemsDataFileSuffix, FileMode.Create)))
                {
                    foreach (ItemData itemData in trans.ItemsData)
                    {
                        fileWriter.Write(itemData.ItemId);
                        fileWriter.Write(_storeService.GetTypeId(itemData.ItemType, _driver));
                        fileWriter.Write(_storeService.GetTypeId(itemData.OldItemType, _driver));
                        fileWriter.Write((short)itemData.ActionType);
                    }
                }

                // Mounts the file as ITEMS_EXT with columns in the same order and widths as the
                // records written above. WriteItemsData later copies it with INSERT ... SELECT.
                CreateDataFile(_dataFile + ItemsDataFileSuffix, "ITEMS_EXT", "ITEMID BIGINT, TYPEID INTEGER, OLDTYPEID INTEGER, ACTIONTYPE SMALLINT");
            }

            // Links file record: source id and target id as 8 bytes each, then the link type id,
            // then the action as 2 bytes. The file is mounted as LINKS_EXT for WriteLinksData.
            if (trans.LinksData.Count >= MinCountForExtTables)
            {
                CheckDataFileDir();

                DeleteDataFile(_dataFile + LinksDataFileSuffix);
                using (BinaryWriter fileWriter = new BinaryWriter(File.Open(_dataFile + LinksDataFileSuffix, FileMode.Create)))
                {
                    foreach (LinkData linkData in trans.LinksData)
                    {
                        fileWriter.Write(linkData.SourceId);
                        fileWriter.Write(linkData.TargetId);
                        fileWriter.Write(_storeService.GetTypeId(linkData.LinkType, _driver));
                        fileWriter.Write((short)linkData.ActionType);
                    }
                }

                CreateDataFile(_dataFile + LinksDataFileSuffix, "LINKS_EXT", "SOURCEID BIGINT, TARGETID BIGINT, TYPEID INTEGER, ACTIONTYPE SMALLINT");
            }

            if (propsDataByValueTypes != null)
            {
                for (int i = 0; i < PropertyTypesCount; i++)
                {
                    StoreValueType valueType = (StoreValueType)i;

                    // Binary properties are skipped here. GetPropertiesValueTypeName has no column
                    // type for them, and WritePropertiesData writes them row by row whatever their
                    // count.
                    if (valueType == StoreValueType.Binary)
                        continue;

                    if (propsDataByValueTypes[i].Count >= MinCountForExtTables)
                    {
                        CheckDataFileDir();

                        // Property record: item id, then the old and new values in the fixed-width
                        // encoding from WritePropertyDbValue, then type id and action. The file
                        // index i matches the bucket, so each value type has its own file and
                        // table.
                        DeleteDataFile(_dataFile + PropsDataFileSuffix + i);
                        using (BinaryWriter fileWriter = new BinaryWriter(File.Open(_dataFile + PropsDataFileSuffix + i, FileMode.Create)))
                        {
                            foreach (PropertyData propData in propsDataByValueTypes[i])
                            {
                                fileWriter.Write(propData.ItemId);
                                WritePropertyDbValue(fileWriter, propData.OldValue, valueType);
                                WritePropertyDbValue(fileWriter, propData.NewValue, valueType);
                                fileWriter.Write(_storeService.GetTypeId(propData.PropertyType, _driver));
                                fileWriter.Write((short)propData.ActionType);
                            }
                        }

                        // The table is named after the value type's property table plus _EXT, for
                        // example PROPSNUM_EXT. Its value columns are typed by
                        // GetPropertiesValueTypeName, so their widths match the records written by
                        // WritePropertyDbValue.
                        CreateDataFile(_dataFile + PropsDataFileSuffix + i, GetPropertiesTableName(valueType) + "_EXT",
                            string.Format("ITEMID BIGINT, OLDVALUE {0}, NEWVALUE {0}, TYPEID INTEGER, ACTIONTYPE SMALLINT", GetPropertiesValueTypeName(valueType)));
                    }
                }
            }

            // From here to the commit, the change rows, the clipboard procedures and the
            // COMMIT_TRANS call commit or roll back together.
            _driver.CreateTransaction();
            try
            {
                // A new id is taken for every transaction, including undo and redo, which copy
                // rows from OriginAction.FirstTransId into it.
                trans.TransactionId = CreateWriteTransactionId();

                DateTime dtUtcNow;
                // Undo and redo do not use the collected data. Undo calls CREATE_REVERSE_TRANS and
                // any other non-new event calls COPY_TRANS; both read the rows of the transaction
                // first written for this action.
                if (trans.EventType != NotifyActionEventType.NewAction)
                {
                    FbCommand cmd = Driver.CreateCommand(trans.EventType == NotifyActionEventType.Undo ? "CREATE_REVERSE_TRANS" : "COPY_TRANS");
                    cmd.CommandType = System.Data.CommandType.StoredProcedure;
                    Driver.AddParameter(cmd, 0, "@TRANSID", FbDbType.BigInt, trans.TransactionId);
                    Driver.AddParameter(cmd, 1, "@OLDTRANSID", FbDbType.BigInt, trans.OriginAction.FirstTransId);
                    cmd.ExecuteNonQuery();                    
                }
                else
                {
                    if (trans.ItemsData.Count > 0)
                        WriteItemsData(trans.TransactionId, trans.ItemsData);
                    if (trans.LinksData.Count > 0)
                        WriteLinksData(trans.TransactionId, trans.LinksData);
                    if (trans.PropertiesData.Count > 0)
                        for (int i = 0; i < PropertyTypesCount; i++)
                            if (propsDataByValueTypes[i].Count > 0)
                                WritePropertiesData(trans.TransactionId, propsDataByValueTypes[i], (StoreValueType)i);
                    if (trans.VersionControlData != null)
                        WriteVersionControlData(trans.TransactionId, trans.VersionControlData, trans.EventType);

                    // Records the id under which this action's rows were first written, so a later
                    // undo or redo of the same action passes it as @OLDTRANSID.
                    trans.OriginAction.FirstTransId = trans.TransactionId;
                }

                // Clipboard data is written for every event type; WriteClipboardData decides by
                // event type which parts apply.
                if (trans.ClipboardData.Count > 0)
                    WriteClipboardData(trans.TransactionId, trans.ClipboardData, trans.EventType);

                // COMMIT_TRANS runs inside the transaction, then the database commit follows.
                // CommitTime is set and the pending lists are cleared only after both succeed.
                dtUtcNow = CommitWriteTransaction(trans);
                _driver.CommitTransaction();
                trans.CommitTime = dtUtcNow;
                OnTransactionComited();
            }
            catch (Exception)
            {
                // Type ids listed as pending are unregistered from the store service before the
                // rollback, and the exception is then rethrown unchanged.
                if (PendingTypeIds.Count > 0)
                    foreach (int typeId in PendingTypeIds)
                        _storeService.RemoveTypeId(typeId);
                _driver.RollbackTransaction();
                throw;
            }
            finally
            {
                // Drops only the external tables created above, using the same thresholds.
                // DropDataFile traces failures instead of throwing, so the clipboard and
                // version-control completions below still run. They also run after a failed write,
                // so waiting actions are released either way.
                if (trans.ItemsData.Count >= MinCountForExtTables)
                    DropDataFile("ITEMS_EXT");
                if (trans.LinksData.Count >= MinCountForExtTables)
                    DropDataFile("LINKS_EXT");
                if (propsDataByValueTypes != null)
                    for (int i = 0; i < PropertyTypesCount; i++)
                    {
                        StoreValueType valueType = (StoreValueType)i;
                        if (valueType != StoreValueType.Binary && propsDataByValueTypes[i].Count >= MinCountForExtTables)
                            DropDataFile(GetPropertiesTableName(valueType) + "_EXT");
                    }
                if (trans.ClipboardData.Count > 0)
                    ClipboardDataComited(trans.ClipboardData);                
                if (trans.VersionControlData != null)
                    VersionControlDataCommited(trans.TransactionId, trans.VersionControlData);
            }
        }

        /// <summary>
        /// Deletes an existing file, trying up to ten times with a one-second pause after each
        /// failure. After ten failures it returns without error.
        /// </summary>
        private void DeleteDataFile(string file)
        {
            if (!File.Exists(file))
                return;
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception)
                {
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Clears the type ids and removed-item marks kept for the transaction just committed; the
        /// removed-items set is cleared under its own lock.
        /// </summary>
        private void OnTransactionComited()
        {
            PendingTypeIds.Clear();

            lock (_removedItemsInPendingTransaction)
                _removedItemsInPendingTransaction.Clear();
        }        
        /// <summary>
        /// Type ids registered while the current transaction is open. On rollback each one is
        /// removed from the store service; on commit the list is emptied.
        /// </summary>
        internal List<int> PendingTypeIds = new List<int>();
        
        /// <summary>
        /// Runs from the finally block, so it also runs after a rollback. When the action has a
        /// Completed event, the transaction id is stored as LastTransId and the event is set to
        /// wake whoever waits on it.
        /// </summary>
        private void VersionControlDataCommited(long transId, VersionControlData versionControlData)
        {
            if (versionControlData.Action.Completed != null)
            {
                versionControlData.Action.LastTransId = transId;
                versionControlData.Action.Completed.Set();
            }            
        }

        /// <summary>
        /// Completes each clipboard operation after the write. Requested items are reloaded from
        /// the database in a separate read transaction, and pending-write markers are cleared on
        /// the new items still in the cache and on the action itself. The completion event is set
        /// last, so a waiter sees all of that done.
        /// </summary>
        private void ClipboardDataComited(IEnumerable<ClipboardData> clipboardsData)
        {            
            foreach (ClipboardData clipboardData in clipboardsData)
            {
                ItemInstance[] requestItems = clipboardData.ClipboardAction.RequestedItems;
                if (requestItems != null)
                {
                    if (LoggingService.Enable)
                        LoggingService.Log("*Db request items in clipboard action : {0}", CollectionUtils.GetArrayString(requestItems, 0));

                    // ReadItems opens its own transaction, because the write transaction has
                    // already been committed or rolled back by this point.
                    ReadItems(new ItemReaderRequest(requestItems));                    
                }

                if (clipboardData.NewItemsId != null)
                {
                    foreach (long id in clipboardData.NewItemsId)
                    {
                        var item = _storeService.ProjectInstance.TryGetItemByIdFromCache(id);
                        if (item != null && item.PendingWriteOperationEvent != null)
                            item.PendingWriteOperationEvent = null;
                    }
                }

                // The marker on the action is cleared under the action's lock, the same lock
                // WriteClipboardData takes while assigning outer links.
                lock (clipboardData.ClipboardAction)
                {
                    if (clipboardData.ClipboardAction.PendingWriteOperationEvent != null)
                        clipboardData.ClipboardAction.PendingWriteOperationEvent = null;
                }

                clipboardData.SetCompletedEvent();
            }
        }

        /// <summary>
        /// Records clipboard operations in STORE_ITEMS and applies their effects. For a new Copy or
        /// Delete, the store is refilled with the selected items and the items reached through Own
        /// links; Delete then calls CUT_ITEMS_TO_STORE and detaches the returned outer links. For a
        /// new Paste or Duplicate, the stored items are mapped to new ids, inserted back, and the
        /// returned outer links are attached. Undo or redo of Delete, Paste or Duplicate only
        /// updates the session's loaded list, and Copy outside NewAction does nothing.
        /// </summary>
        private void WriteClipboardData(long transId, IEnumerable<ClipboardData> clipboardsData, NotifyActionEventType eventType)
        {
            foreach (ClipboardData clipboardData in clipboardsData)
            {
                if (clipboardData.ClipboardActionType == ClipboardActionType.Copy || clipboardData.ClipboardActionType == ClipboardActionType.Delete)
                {
                    if (eventType == NotifyActionEventType.NewAction)
                    {
                        // The store is emptied first so that it holds only this operation's items.
                        FbCommand cmd = Driver.CreateCommand("CLEAR_STORE");
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        Driver.AddParameter(cmd, 0, "@STOREID", FbDbType.BigInt, clipboardData.ClipboardId);
                        cmd.ExecuteNonQuery();

                        // Inserts each selected root at depth 0. The SELECT takes the type from
                        // ITEMS, so an id with no ITEMS row inserts nothing.
                        FbCommand cmd1 = Driver.CreateCommand(
                            "INSERT INTO STORE_ITEMS(STOREID, ITEMID, TYPEID, DEPTH) " +
                            " SELECT @STOREID, @ITEMID, TYPEID, 0 FROM ITEMS WHERE ITEMID = @ITEMID");
                        foreach (long itemsId in clipboardData.ItemsId)
                        {
                            Driver.AddParameter(cmd1, 0, "@STOREID", FbDbType.BigInt, clipboardData.ClipboardId);
                            Driver.AddParameter(cmd1, 1, "@ITEMID", FbDbType.BigInt, itemsId);
                            cmd1.ExecuteNonQuery();
                        }

                        // Expands the roots through Own links so that the items reached that way
                        // are stored with them.
                        FbCommand cmd2 = Driver.CreateCommand("POPULATE_ITEMS_IN_STORE");
                        cmd2.CommandType = System.Data.CommandType.StoredProcedure;
                        Driver.AddParameter(cmd2, 0, "@STOREID", FbDbType.BigInt, clipboardData.ClipboardId);
                        Driver.AddParameter(cmd2, 1, "@LINK_TYPE", FbDbType.Integer, _storeService.GetTypeId(CommonLinks.Own, Driver));
                        cmd2.ExecuteNonQuery();

                        if (clipboardData.ClipboardActionType == ClipboardActionType.Delete)
                        {
                            FbCommand cmd3 = Driver.CreateCommand("CUT_ITEMS_TO_STORE");
                            cmd3.CommandType = System.Data.CommandType.StoredProcedure;
                            Driver.AddParameter(cmd3, 0, "@TRANSID", FbDbType.BigInt, transId);
                            Driver.AddParameter(cmd3, 1, "@STOREID", FbDbType.BigInt, clipboardData.ClipboardId);
                            Driver.AddParameter(cmd3, 2, "@SESSIONID", FbDbType.Integer, _storeService.SessionId);

                            // Each returned row holds type id, source, target and inner-link kind.
                            // Rows whose link type is unknown are traced and skipped.
                            List<LinkSnapshot> outerLinks = new List<LinkSnapshot>();

                            using (FbDataReader reader = cmd3.ExecuteReader())
                            {
                                while (reader.Read())
                                {
                                    int typeId = (int)reader[0];
                                    long sourceId = (long)reader[1];
                                    long targetid = (long)reader[2];                                    
                                    InnerLinkType linkType = ConversionUtils.Convert<InnerLinkType>(reader[3]);

                                    LinkType link = (LinkType)_storeService.FindTypeById(typeId);
                                    if (link == null)
                                    {
                                        TimedTrace.WriteTimedAndShow("!!!Не найден тип  отношения typeId = {0} sourceId = {1} targetId = {2}", typeId, sourceId, targetid);
                                        continue;
                                    }
                                    outerLinks.Add(new LinkSnapshot(link, sourceId, targetid, linkType));                                    
                                }
                            }

                            // The loaded outer links are stored on the action and removed from the
                            // in-memory project, both under the action's lock.
                            lock (clipboardData.ClipboardAction)
                            {
                                clipboardData.ClipboardAction.LoadedOuterLinks = outerLinks;
                                clipboardData.ClipboardAction.RemoveOuterLinks(_storeService.ProjectInstance);
                            }
                            // Skips the loaded-list update below, which applies only when the
                            // operation is not a new Delete.
                            continue;
                        }
                    }
                }

                if (clipboardData.ClipboardActionType == ClipboardActionType.Paste || clipboardData.ClipboardActionType == ClipboardActionType.Duplicate)
                {
                    if (eventType == NotifyActionEventType.NewAction)
                    {
                        // ItemsId and the action's NewItemsId are parallel arrays: entry i of
                        // NewItemsId becomes the new id of stored item ItemsId[i]. NewItemsId
                        // therefore needs at least as many entries as ItemsId.
                        FbCommand cmd = Driver.CreateCommand("UPDATE STORE_ITEMS SET NEWITEMID = @NEWITEMID WHERE STOREID = @STOREID AND ITEMID = @ITEMID");
                        for (int i = 0; i < clipboardData.ItemsId.Length; i++)
                        {
                            Driver.AddParameter(cmd, 0, "@STOREID", FbDbType.BigInt, clipboardData.ClipboardId);
                            Driver.AddParameter(cmd, 1, "@ITEMID", FbDbType.BigInt, clipboardData.ItemsId[i]);
                            Driver.AddParameter(cmd, 2, "@NEWITEMID", FbDbType.BigInt, clipboardData.ClipboardAction.NewItemsId[i]);
                            cmd.ExecuteNonQuery();
                        } 
                        
                        // Creates the copies in this transaction and returns the links that touch
                        // them. Links of kind Inner are skipped; all others with a known type are
                        // collected as outer links.
                        FbCommand cmd1 = Driver.CreateCommand("INSERT_ITEMS_FROM_STORE");
                        cmd1.CommandType = System.Data.CommandType.StoredProcedure;
                        Driver.AddParameter(cmd1, 0, "@TRANSID", FbDbType.BigInt, transId);
                        Driver.AddParameter(cmd1, 1, "@STOREID", FbDbType.BigInt, clipboardData.ClipboardId);
                        Driver.AddParameter(cmd1, 2, "@SESSIONID", FbDbType.Integer, _storeService.SessionId);

                        List<LinkSnapshot> outerLinks = new List<LinkSnapshot>();

                        using (FbDataReader reader = cmd1.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                int typeId = ConversionUtils.Convert<int>(reader[0]);
                                long sourceId = ConversionUtils.Convert<long>(reader[1]);
                                long targetid = ConversionUtils.Convert<long>(reader[2]);                                
                                InnerLinkType linkType = ConversionUtils.Convert<InnerLinkType>(reader[3]);

                                if (linkType != InnerLinkType.Inner)
                                {
                                    LinkType link = (LinkType)_storeService.FindTypeById(typeId);
                                    if (link == null)
                                    {
                                        TimedTrace.WriteTimedAndShow("!!!Не найден тип  отношения typeId = {0} sourceId = {1} targetId = {2}", typeId, sourceId, targetid);
                                        continue;
                                    }
                                    outerLinks.Add(new LinkSnapshot(link, sourceId, targetid, linkType));
                                }
                            }
                        }

                        // The collected outer links are stored on the action and applied to the
                        // in-memory project under the action's lock.
                        lock (clipboardData.ClipboardAction)
                        {
                            clipboardData.ClipboardAction.LoadedOuterLinks = outerLinks;
                            clipboardData.ClipboardAction.ApplyOuterLinks(_storeService.ProjectInstance);
                        }
                        continue;
                    }
                }

                // Reached for Delete, Paste or Duplicate outside NewAction. The items listed in
                // DeletedLoadedItemsId are removed from this session's LOADED_ITEMS rows.
                if (clipboardData.ClipboardActionType == ClipboardActionType.Paste || clipboardData.ClipboardActionType == ClipboardActionType.Duplicate || clipboardData.ClipboardActionType == ClipboardActionType.Delete)
                {
                    if (clipboardData.DeletedLoadedItemsId != null)
                        WriteLoadedList(clipboardData.DeletedLoadedItemsId, false);
                }
            }
        }

        /// <summary>
        /// Writes one value in the fixed-width external-file encoding. Numeric values become the
        /// value times 10^9: a double 3.5 gives 3500000000 and an int 7 gives 7000000000. The cast
        /// truncates any digits past the ninth decimal, and magnitudes above about 9.2 billion do
        /// not fit in a long. Any other type is written as a 2-byte UTF-8 length, then the bytes,
        /// then zero padding up to StrPropertyValueLen * 4 bytes, so every record has the same
        /// size.
        /// </summary>
        private void WritePropertyDbValue(BinaryWriter writer, object value, StoreValueType valueType)
        {
            if (valueType == StoreValueType.Numeric)
            {
                long flValue;
                if (value is double)                
                    flValue = (long)((double)value * NumPropertyValueMultiplier);                                        
                else if (value is float)                
                    flValue = (long)(Convert.ToDouble((float)value) * NumPropertyValueMultiplier);                                        
                else
                    flValue = ConversionUtils.Convert<long>(value) * NumPropertyValueMultiplier;
                writer.Write(flValue);
            }
            else
            {
                // The zero buffer is allocated once and reused for padding; its size comes from
                // StrPropertyValueLen at first use. With 255 characters it is 1020 bytes, so a
                // 3-byte string is followed by 1017 zero bytes. A string whose UTF-8 form is
                // longer than the buffer makes the padding count negative, and the padding write
                // throws.
                if (_strPropertyEmptyValue == null)
                    _strPropertyEmptyValue = new byte[_storeService.StrPropertyValueLen * 4];

                // Null converts to an empty string, so a null string property is stored in the
                // file as length 0, not as NULL.
                string strValue = (string)ConvertPropertyToDbType(StoreValueType.String, value) ?? "";
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(strValue);
                writer.Write((ushort)bytes.Length);
                writer.Write(bytes);
                writer.Write(_strPropertyEmptyValue, 0, _strPropertyEmptyValue.Length - bytes.Length);
            }
        }

        private byte[] _strPropertyEmptyValue;

        /// <summary>
        /// Inserts the transaction's item rows into TRANS_ITEMS. Below MinCountForExtTables it runs
        /// one parameterised INSERT per item. Otherwise it copies ITEMS_EXT, which WriteTransaction
        /// built from the same collection under the same threshold, tagging each row with transId.
        /// </summary>
        private void WriteItemsData(long transId, ICollection<ItemData> itemsData)
        {
            if (LoggingService.Enable)
            {
                foreach (ItemData data in itemsData)
                    LoggingService.Log("*Db add item : {0}", data.ToString());
            }                     

            if (itemsData.Count < MinCountForExtTables)
            {
                FbCommand cmdInsertItem = Driver.CreateCommand(
                    "INSERT INTO TRANS_ITEMS(TRANSID, ITEMID, TYPEID, ACTIONTYPE, OLDTYPEID) " +
                    "VALUES(@transId, @itemId, @typeId, @actionType, @oldTypeId)");

                // The same command is run for every item, with its parameters given again by
                // position before each run.
                foreach (ItemData data in itemsData)
                {
                    Driver.AddParameter(cmdInsertItem, 0, "@transId", FbDbType.BigInt, transId);
                    Driver.AddParameter(cmdInsertItem, 1, "@itemId", FbDbType.BigInt, data.ItemId);
                    Driver.AddParameter(cmdInsertItem, 2, "@typeId", FbDbType.Integer, _storeService.GetTypeId(data.ItemType, _driver));
                    Driver.AddParameter(cmdInsertItem, 3, "@actionType", FbDbType.SmallInt, data.ActionType);
                    Driver.AddParameter(cmdInsertItem, 4, "@oldTypeId", FbDbType.Integer, _storeService.GetTypeId(data.OldItemType, _driver));
                    cmdInsertItem.ExecuteNonQuery();
                }
            }
            else
            {
                // transId is a long, so formatting it into the SQL yields a plain numeric literal.
                Driver.ExecuteNewCommandNonQuery(
                    string.Format(
                    "INSERT INTO TRANS_ITEMS(TRANSID, ITEMID, TYPEID, ACTIONTYPE, OLDTYPEID) " +
                    "SELECT {0}, ITEMID, TYPEID, ACTIONTYPE, OLDTYPEID FROM ITEMS_EXT", transId));
            }
        }

        /// <summary>
        /// Uses the same scheme as WriteItemsData for TRANS_LINKS: row by row below the threshold,
        /// otherwise a copy from LINKS_EXT.
        /// </summary>
        private void WriteLinksData(long transId, ICollection<LinkData> linksData)
        {
            if (LoggingService.Enable)
            {
                foreach (LinkData data in linksData)
                    LoggingService.Log("*Db link : {0}", data.ToString());
            }                 

            if (linksData.Count < MinCountForExtTables)
            {
                FbCommand cmdInsertLink = Driver.CreateCommand(
                    "INSERT INTO TRANS_LINKS(TRANSID, SOURCEID, TARGETID, TYPEID, ACTIONTYPE) " +
                    "VALUES(@transId, @sourceId, @targetId, @typeId, @actionType)");
                foreach (LinkData data in linksData)
                {
                    Driver.AddParameter(cmdInsertLink, 0, "@transId", FbDbType.BigInt, transId);
                    Driver.AddParameter(cmdInsertLink, 1, "@sourceId", FbDbType.BigInt, data.SourceId);
                    Driver.AddParameter(cmdInsertLink, 2, "@targetId", FbDbType.BigInt, data.TargetId);
                    Driver.AddParameter(cmdInsertLink, 3, "@typeId", FbDbType.Integer, _storeService.GetTypeId(data.LinkType, _driver));
                    Driver.AddParameter(cmdInsertLink, 4, "@actionType", FbDbType.SmallInt, data.ActionType);
                    cmdInsertLink.ExecuteNonQuery();
                }
            }
            else
            {
                Driver.ExecuteNewCommandNonQuery(
                    string.Format(
                    "INSERT INTO TRANS_LINKS(TRANSID, SOURCEID, TARGETID, TYPEID, ACTIONTYPE) " +
                    "SELECT {0}, SOURCEID, TARGETID, TYPEID, ACTIONTYPE FROM LINKS_EXT", transId));
            }
        }

        /// <summary>
        /// Writes one value type's property rows into TRANS_PROPSNUM, TRANS_PROPSSTR or
        /// TRANS_PROPSBLOB. Binary always goes row by row, matching WriteTransaction, which never
        /// creates a file for it. Other types use their _EXT table at or above the threshold.
        /// </summary>
        private void WritePropertiesData(long transId, ICollection<PropertyData> propertiesData, StoreValueType valueType)
        {
            if (LoggingService.Enable)
            {
                foreach (PropertyData data in propertiesData)
                    LoggingService.Log("*Db set prop : {0}", data.ToString());
            }

            if (valueType == StoreValueType.Binary || propertiesData.Count < MinCountForExtTables)
            {
                FbCommand cmdInsertProp = Driver.CreateCommand(
                    string.Format("INSERT INTO TRANS_{0}(TRANSID, ITEMID, OLDVALUE, NEWVALUE, TYPEID, ACTIONTYPE) " +
                    "VALUES(@transId, @itemId, @oldValue, @newValue, @typeId, @actionType)",
                    GetPropertiesTableName(valueType)));

                foreach (PropertyData data in propertiesData)
                {
                    Driver.AddParameter(cmdInsertProp, 0, "@transId", FbDbType.BigInt, transId);
                    Driver.AddParameter(cmdInsertProp, 1, "@itemId", FbDbType.BigInt, data.ItemId);
                    // String parameters get the declared column length as their size; other types
                    // pass 0. Values go through ConvertPropertyToDbType, so null stays a database
                    // NULL on this path, unlike the file path, which stores an empty string.
                    int size = (valueType == StoreValueType.String ? _storeService.StrPropertyValueLen : 0);
                    Driver.AddParameter(cmdInsertProp, 2, "@oldValue", GetPropertiesDbType(valueType), size, ConvertPropertyToDbType(valueType, data.OldValue));
                    Driver.AddParameter(cmdInsertProp, 3, "@newValue", GetPropertiesDbType(valueType), size, ConvertPropertyToDbType(valueType, data.NewValue));
                    Driver.AddParameter(cmdInsertProp, 4, "@typeId", FbDbType.Integer, _storeService.GetTypeId(data.PropertyType, Driver));
                    Driver.AddParameter(cmdInsertProp, 5, "@actionType", FbDbType.SmallInt, data.ActionType);
                    cmdInsertProp.ExecuteNonQuery();
                }

            }
            else
            {
                Driver.ExecuteNewCommandNonQuery(
                    string.Format(
                    "INSERT INTO TRANS_{0}(TRANSID, ITEMID, OLDVALUE, NEWVALUE, TYPEID, ACTIONTYPE) " +
                    "SELECT {1}, ITEMID, OLDVALUE, NEWVALUE, TYPEID, ACTIONTYPE FROM {0}_EXT",
                    GetPropertiesTableName(valueType), transId));
            }
        }

        /// <summary>
        /// Maps a value type to its property table name. The name is used for the TRANS_ tables and
        /// the _EXT tables, and the same names appear as literals in ReadItemsCore. Auto and any
        /// other value throw NotSupportedException.
        /// </summary>
        private static string GetPropertiesTableName(StoreValueType valueType)
        {
            switch (valueType)
            {
                case (StoreValueType.Numeric):
                    return "PROPSNUM";

                case (StoreValueType.String):
                    return "PROPSSTR";

                case (StoreValueType.Binary):
                    return "PROPSBLOB";

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Column type for the value columns of the external tables. NUMERIC(18,9) pairs with the
        /// 10^9 scaling in WritePropertyDbValue, and the VARCHAR length pairs with its string
        /// padding. Binary has no entry and throws.
        /// </summary>
        private string GetPropertiesValueTypeName(StoreValueType valueType)
        {
            switch (valueType)
            {
                case (StoreValueType.Numeric):
                    return "NUMERIC(18,9)";

                case (StoreValueType.String):
                    return "VARCHAR(" + _storeService.StrPropertyValueLen + ")";

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Parameter type for the row-by-row property inserts; any unlisted value type throws.
        /// </summary>
        private static FbDbType GetPropertiesDbType(StoreValueType valueType)
        {
            switch (valueType)
            {
                case (StoreValueType.Numeric):
                    return FbDbType.Numeric;

                case (StoreValueType.String):
                    return FbDbType.VarChar;

                case (StoreValueType.Binary):
                    return FbDbType.Binary;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Turns an in-memory value into what the database column takes. Numeric values pass
        /// through unchanged. For String, strings pass through, a DateTime becomes its round-trip
        /// "o" text, and other types use their TypeConverter's invariant string. For Binary, byte
        /// arrays pass as they are, strings become UTF-16 bytes, and any other object becomes the
        /// bytes saved by its PersistStreamWorker. ConvertPropertyFromDbType reverses each of
        /// these, so the two must change together.
        /// </summary>
        private static object ConvertPropertyToDbType(StoreValueType valueType, object value)
        {
            if (value == null)
                return null;
            switch (valueType)
            {
                case (StoreValueType.Numeric):
                    return value;

                case (StoreValueType.String):
                    if (value is string)
                        return value;
                    if (value is DateTime)
                    {
                        return ((DateTime)value).ToString("o");
                    }

                    TypeConverter tc = TypeDescriptor.GetConverter(value);
                    return tc.ConvertToInvariantString(value);

                case (StoreValueType.Binary):
                    if (value.GetType() == typeof(byte[]))
                        return value;
                    if (value is string)
                        return System.Text.Encoding.Unicode.GetBytes((string)value);

                    PersistStreamWorker persistWorker = PersistStreamWorker.GetWorkerForObject(value);
                    MemoryStream memStream = new MemoryStream();
                    persistWorker.Save(memStream);
                    return memStream.ToArray();

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Reverses ConvertPropertyToDbType using the property's declared CLR type. DBNull and null
        /// give null; Auto and Numeric values are returned as read; strings go through the target
        /// type's TypeConverter unless the target is string. Binary values become the array itself,
        /// a UTF-16 decoded string, or an object loaded by the type's PersistStreamWorker. A value
        /// read for String must be a string, or the cast fails.
        /// </summary>
        public static object ConvertPropertyFromDbType(StoreValueType storeValueType, Type valueType, object value)
        {
            if (value == null || value is DBNull)
                return null;

            switch (storeValueType)
            {
                case StoreValueType.Auto:
                case StoreValueType.Numeric:

                    return value;

                case StoreValueType.String:

                    if (valueType == typeof(string))
                        return value;

                    TypeConverter tc = TypeDescriptor.GetConverter(valueType);
                    return tc.ConvertFromInvariantString((string)value);

                case StoreValueType.Binary:

                    if (valueType == typeof(byte[]))
                        return value;
                    if (valueType == typeof(string))
                        return System.Text.Encoding.Unicode.GetString((byte[])value);

                    PersistStreamWorker persistWorker = PersistStreamWorker.GetWorker(valueType);
                    MemoryStream memStream = new MemoryStream((byte[])value);
                    return persistWorker.Load(memStream);

                default:
                    throw new NotSupportedException();
            }
        }

        #endregion

        #region Внешние таблицы с данными для транзакции

        /// <summary>
        /// Mounts a data file as an external table, making up to ten tries. After a failure the
        /// error is traced, any table of that name is dropped, and it waits one second before the
        /// next try. After the tenth failure it returns without throwing.
        /// </summary>
        private void CreateDataFile(string fileName, string tableName, string fields)
        {
            for (int i = 0; i < 10; i++)
            {
                try
                {
                    Driver.ExecuteNewCommandNonQuery(
                        string.Format("CREATE TABLE {0} EXTERNAL '{1}' ({2})", tableName, fileName, fields));
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex, tableName, fileName, fields);
                    DropDataFile(tableName);
                    System.Threading.Thread.Sleep(1000);
                    continue;
                }
                break;
            }
        }

        /// <summary>
        /// Drops a table, tracing instead of throwing on failure, so callers in finally blocks and
        /// retry loops never see an exception from it.
        /// </summary>
        private void DropDataFile(string tableName)
        {
            try
            {
                Driver.ExecuteNewCommandNonQuery("DROP TABLE " + tableName);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex, tableName);
            }
        }

        #endregion

        #region Чтение элементов

        /// <summary>
        /// Reserves count consecutive item ids with one generator step and returns the first.
        /// GEN_ID adds count and returns the new value: with the generator at 100 and count 5 it
        /// returns 105, so this method returns 101 and leaves ids 101 to 105 to the caller.
        /// </summary>
        protected override long AllocItemIds(int count)
        {
            FbCommand cmd = Driver.CreateCommand(string.Format("SELECT GEN_ID(ITEM_ID_GEN, {0}) FROM RDB$DATABASE", count));
            object value = cmd.ExecuteScalar();
            return ConversionUtils.Convert<long>(value) - count + 1;
        }

        /// <summary>
        /// Takes the next transaction id from TRANS_ID_GEN with a step of 1.
        /// </summary>
        private long CreateWriteTransactionId()
        {
            FbCommand cmd = Driver.CreateCommand("SELECT GEN_ID(TRANS_ID_GEN, 1) FROM RDB$DATABASE");
            object value = cmd.ExecuteScalar();
            return ConversionUtils.Convert<long>(value);
        }

        /// <summary>
        /// Before committing, lists this transaction's creation rows (ACTIONTYPE 0) whose item
        /// already exists in ITEMS; these are only traced as duplicates and do not stop the commit.
        /// COMMIT_TRANS is then called with the session, name and a UTC timestamp, and the same
        /// time and transaction id are saved as system properties. The returned time becomes the
        /// transaction's CommitTime once the database commit succeeds.
        /// </summary>
        private DateTime CommitWriteTransaction(TransactionEntry trans)
        {
            FbCommand checkDupCmd = Driver.CreateCommand(
                "SELECT ITEMID, TYPEID FROM TRANS_ITEMS TI " +
                "WHERE TRANSID = @TRANSID AND ACTIONTYPE = 0 AND EXISTS(SELECT 1 FROM ITEMS I WHERE TI.ITEMID=I.ITEMID)");
            Driver.AddParameter(checkDupCmd, 0, "@TRANSID", FbDbType.BigInt, trans.TransactionId);
            using(FbDataReader reader = checkDupCmd.ExecuteReader())
                while (reader.Read())
                {
                    long itemId = (long)reader[0];
                    int typeId = (int)reader[1];
                    TypeBase itemType = _storeService.FindTypeById(typeId);
                    TimedTrace.WriteTimed("!!!DUP ItemId={0} Type={1}", itemId, itemType.TypeName);
                }

            DateTime dtUtcNow = DateTime.UtcNow;

            FbCommand cmd = Driver.CreateCommand("COMMIT_TRANS");
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            Driver.AddParameter(cmd, 0, "@TRANSID", FbDbType.BigInt, trans.TransactionId);
            Driver.AddParameter(cmd, 1, "@SESSIONID", FbDbType.Integer, _storeService.SessionId);
            Driver.AddParameter(cmd, 2, "@NAME", FbDbType.VarChar, 2000, trans.Name);
            Driver.AddParameter(cmd, 3, "@COMMITTIME", FbDbType.TimeStamp, dtUtcNow);
            cmd.ExecuteNonQuery();

            _storeService.SetSysProp(Driver, "LastTransCommitTime", dtUtcNow.ToString("o"));
            _storeService.SetSysProp(Driver, "LastTransId", trans.TransactionId.ToString());

            return dtUtcNow;
        }

        /// <summary>
        /// Runs one read request in its own database transaction, rolling back and rethrowing on
        /// error.
        /// </summary>
        protected override void ReadItems(ItemReaderRequest request)
        {
            Driver.CreateTransaction();
            try
            {
                ReadItemsCore(request.Items, request.FollowLinks);
                Driver.CommitTransaction();
            }
            catch (Exception)
            {
                Driver.RollbackTransaction();
                throw;
            }
        }

        /// <summary>
        /// Loads items in two stages. T_READING_ITEMS is filled with the requested ids at depth 0,
        /// widened by POPULATE_READING_ITEMS once per follow-link rule (mode 0), then once more
        /// backward along Own links with unlimited depth (mode 1). READ_ITEMS then returns the rows
        /// to instantiate. Properties and links are read by joining T_READING_ITEMS, and the read
        /// ids are added to LOADED_ITEMS for this session.
        /// </summary>
        private void ReadItemsCore(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks)
        {                        
            // The work table is emptied first, because every later query here joins it and rows
            // from an earlier read must not remain.
            Driver.ExecuteNewCommandNonQuery("DELETE FROM T_READING_ITEMS");

            FbCommand cmdAddItems = Driver.CreateCommand(
                "INSERT INTO T_READING_ITEMS(ITEMID, DEPTH) " +
                " VALUES(@ITEMID, 0)");
            foreach (ItemInstance item in items)
            {
                Driver.AddParameter(cmdAddItems, 0, "@ITEMID", FbDbType.BigInt, item.Id);
                cmdAddItems.ExecuteNonQuery();
            }

            FbCommand cmdPopulateItems = Driver.CreateCommand("POPULATE_READING_ITEMS");
            cmdPopulateItems.CommandType = System.Data.CommandType.StoredProcedure;
            Driver.AddParameter(cmdPopulateItems, 0, "@SESSIONID", FbDbType.Integer, _storeService.SessionId);
            // The same procedure command is reused: parameters 1 to 4 are set again for each rule
            // and for the final Own pass.
            if (followLinks != null)
                foreach (ItemReaderRequestFollowLinks followLink in followLinks)
                {
                    Driver.AddParameter(cmdPopulateItems, 1, "@LINKTYPE", FbDbType.Integer, _storeService.GetTypeId(followLink.LinkType, Driver));
                    Driver.AddParameter(cmdPopulateItems, 2, "@LINKDIRECTION", FbDbType.SmallInt, followLink.Direction);
                    Driver.AddParameter(cmdPopulateItems, 3, "@LINKDEPTH", FbDbType.Integer, followLink.Depth);
                    Driver.AddParameter(cmdPopulateItems, 4, "@POPULATEMODE", FbDbType.SmallInt, 0);
                    cmdPopulateItems.ExecuteNonQuery();
                }

            Driver.AddParameter(cmdPopulateItems, 1, "@LINKTYPE", FbDbType.Integer, _storeService.GetTypeId(CommonLinks.Own, Driver));
            Driver.AddParameter(cmdPopulateItems, 2, "@LINKDIRECTION", FbDbType.SmallInt, LinkDirection.Backward);
            // int.MaxValue as the depth sets no practical limit on following the Own chain.
            Driver.AddParameter(cmdPopulateItems, 3, "@LINKDEPTH", FbDbType.Integer, int.MaxValue);
            Driver.AddParameter(cmdPopulateItems, 4, "@POPULATEMODE", FbDbType.SmallInt, 1);
            cmdPopulateItems.ExecuteNonQuery();

            List<long> unknownItems = new List<long>();
            List<ItemInstance> duplicateItems = new List<ItemInstance>();
            Dictionary<long, ItemInstance> resultItems = new Dictionary<long, ItemInstance>();

            FbCommand cmdReadItems = Driver.CreateCommand("READ_ITEMS");

            cmdReadItems.CommandType = System.Data.CommandType.StoredProcedure;
            Driver.AddParameter(cmdReadItems, 0, "@SESSIONID", FbDbType.Integer, _storeService.SessionId);
            using (FbDataReader reader = cmdReadItems.ExecuteReader())
            {
                // Each row carries an item id and a type id. Items marked as removed in the
                // pending transaction are skipped, and an unknown type id is traced and replaced
                // by CommonItems.Item. When InitLoadedItem returns null, the id goes to
                // unknownItems; a second row for an id already seen goes to duplicateItems and is
                // not added again. An exception on one row is traced, and only that row is lost.
                foreach (var record in reader.Cast<System.Data.IDataRecord>().AsParallel())
                {
                    long itemId = record.GetInt64(0);
                    if (IsMarkedAsRemovedItem(itemId))
                        continue;

                    try
                    {
                        int typeId = record.GetInt32(1);
                        TypeBase itemType = _storeService.FindTypeById(typeId);
                        if (itemType == null)
                        {
                            TimedTrace.WriteTimedAndShow("!!!Не найден тип элемента typeId = {0} itemId = {1}", typeId, itemId);
                            itemType = CommonItems.Item;
                        }

                        var itemInstance = InitLoadedItem(itemId, (ItemType)itemType);                            
                        if (itemInstance == null)
                        {
                            unknownItems.Add(itemId);
                            continue;
                        }

                        if (resultItems.ContainsKey(itemId))
                        {
                            duplicateItems.Add(itemInstance);
                            continue;
                        }

                        resultItems.Add(itemId, itemInstance);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex, itemId);
                    }
                }
            }

            #region Загрузка свойств и отношений

            // Nothing is read or recorded when no item was instantiated.
            if (resultItems.Count > 0)
            {
                ReadItemsProps(resultItems, "PROPSSTR", StoreValueType.String);
                ReadItemsProps(resultItems, "PROPSNUM", StoreValueType.Numeric);
                ReadItemsProps(resultItems, "PROPSBLOB", StoreValueType.Binary);

                // Forward links are read with includeInner true and backward links with false. As
                // traced in AddLinkImpl, this leaves links between two loaded items to the
                // backward pass, which adds both ends, so each such link is attached once.
                ReadItemsLinks(resultItems, LinkDirection.Forward, true, null);
                ReadItemsLinks(resultItems, LinkDirection.Backward, false, null);

                // Services are loaded only after all properties and links have been attached.
                foreach (var item in resultItems.Values)
                    item.LoadServices();

                // When some ids could not be instantiated, the MERGE inserts every other reading
                // id that is not yet in LOADED_ITEMS for this session, with the unknown ids
                // formatted into the SQL text. Otherwise all reading ids are inserted directly.
                if (unknownItems.Count > 0)
                {
                    string unknownIdsString = CollectionUtils.GetArrayString(unknownItems, int.MaxValue, ", ");
                    if (LoggingService.Enable)
                        LoggingService.Log("!!!Remove from LOADED_ITEMS : {0}", unknownIdsString);
                    
                    Driver.ExecuteNewCommandNonQuery(
                        string.Format(@"MERGE INTO LOADED_ITEMS LI USING (SELECT ITEMID FROM T_READING_ITEMS WHERE ITEMID NOT IN ({1})) RI ON LI.ITEMID=RI.ITEMID AND LI.SESSIONID={0} WHEN NOT MATCHED THEN INSERT(SESSIONID, ITEMID) VALUES({0}, RI.ITEMID)",
                            _storeService.SessionId, unknownIdsString));
                }
                else
                {
                    FbCommand cmd = Driver.CreateCommand("INSERT INTO LOADED_ITEMS(SESSIONID, ITEMID) SELECT @SESSIONID, ITEMID FROM T_READING_ITEMS");
                    Driver.AddParameter(cmd, 0, "@SESSIONID", FbDbType.Integer, _storeService.SessionId);
                    cmd.ExecuteNonQuery();
                }

                if (LoggingService.Enable)
                    LoggingService.Log("*Db red items : {0}", CollectionUtils.GetArrayString(resultItems.Values, 0));
            }

            #endregion
        }

        /// <summary>
        /// Reads links touching the reading set, joined on SOURCEID for Forward and on TARGETID for
        /// Backward, and attaches them through AddLinkImpl. excludeLinkTypes is raw SQL text: a
        /// single id adds TYPEID &lt;&gt; id, a comma list adds NOT IN (list), and null or empty
        /// adds no filter. Rows with an unknown link type or a removed end are skipped, and a
        /// failing row is traced and skipped.
        /// </summary>
        private void ReadItemsLinks(Dictionary<long, ItemInstance> items, LinkDirection direction, bool includeInner, string excludeLinkTypes)
        {
            string readLinksCmdText = direction == LinkDirection.Forward ? 
                "SELECT L.SOURCEID, L.TARGETID, L.TYPEID FROM LINKS L JOIN T_READING_ITEMS RI ON L.SOURCEID = RI.ITEMID" :
                "SELECT L.SOURCEID, L.TARGETID, L.TYPEID FROM LINKS L JOIN T_READING_ITEMS RI ON L.TARGETID = RI.ITEMID";

            if (!string.IsNullOrEmpty(excludeLinkTypes))
            {
                if (excludeLinkTypes.IndexOf(',') < 0)
                    readLinksCmdText += " WHERE L.TYPEID <> " + excludeLinkTypes;
                else
                    readLinksCmdText += string.Format(" WHERE L.TYPEID NOT IN ({0})", excludeLinkTypes);
            }

            FbCommand readLinksCmd = Driver.CreateCommand(readLinksCmdText);
            using (FbDataReader reader = readLinksCmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    try
                    {
                        long sourceId = (long)reader[0];
                        long targetId = (long)reader[1];
                        int typeId = (int)reader[2];
                        LinkType linkType = (LinkType)_storeService.FindTypeById(typeId);
                        if (linkType == null)
                        {
                            TimedTrace.WriteTimedAndShow("!!!Не найден тип  отношения typeId = {0} sourceId = {1} targetId = {2}", typeId, sourceId, targetId);
                            continue;
                        }
                        if (IsMarkedAsRemovedItem(sourceId) || IsMarkedAsRemovedItem(targetId))
                            continue;

                        AddLinkImpl(direction, items, sourceId, targetId, includeInner, linkType);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex);
                    }
                }
            }
        }

        /// <summary>
        /// Attaches one link row to the loaded items and returns the far end, or null when the row
        /// is skipped. For Forward the source must be loaded; if includeInner is set and the target
        /// is also loaded, the row is skipped. A target outside the set is fetched with ItemById
        /// without a request, and only the source gets the link; a loaded target also gets the
        /// backward half. Backward mirrors this with source and target swapped.
        /// </summary>
        private ItemInstance AddLinkImpl(LinkDirection direction, Dictionary<long, ItemInstance> items, long sourceId, long targetId, bool includeInner, LinkType linkType)
        {
            ItemInstance sourceItem;
            items.TryGetValue(sourceId, out sourceItem);
            ItemInstance targetItem;
            items.TryGetValue(targetId, out targetItem);
            if (direction == LinkDirection.Forward)
            {
                if (sourceItem == null)
                    return null;
                if (includeInner && targetItem != null)
                    return null;
                if (targetItem == null)
                    targetItem = _storeService.ProjectInstance.ItemById(targetId, RequestMode.NoRequest);
                else
                    targetItem.AddLink(linkType, LinkDirection.Backward, sourceItem);

                if (LoggingService.Enable)
                    LoggingService.Log(string.Format("*Db load forward link {0} {1} {2}", sourceItem, linkType.TypeName, targetItem));

                sourceItem.AddLink(linkType, LinkDirection.Forward, targetItem);
                return targetItem;
            }
            else
            {
                if (targetItem == null)
                    return null;
                if (includeInner && sourceItem != null)
                    return null;
                if (sourceItem == null)
                    sourceItem = _storeService.ProjectInstance.ItemById(sourceId, RequestMode.NoRequest);
                else
                    sourceItem.AddLink(linkType, LinkDirection.Forward, targetItem);

                if (LoggingService.Enable)
                    LoggingService.Log(string.Format("*Db load backward link {0} {1} {2}", sourceItem, linkType.TypeName, targetItem));

                targetItem.AddLink(linkType, LinkDirection.Backward, sourceItem);
                return sourceItem;
            }
        }

        /// <summary>
        /// Reads links of one type from the reading set together with the far end's numeric
        /// property, left-joined so ends without that property still count, and attaches them
        /// through AddLinkImpl. A non-null value is stored with SetSiblingIndexCache when the
        /// property is CommonProperties.SiblingIndex; any other property with a value throws
        /// InvalidOperationException. Both type ids are formatted into the SQL text.
        /// </summary>
        private void ReadItemsLinksWithProps(Dictionary<long, ItemInstance> items, LinkDirection direction, bool includeInner, LinkType linkType, AlvaVio.Framework.Core.DataModel.Types.PropertyType propertyType)
        {
            string readLinksCmdText = string.Format(
                "SELECT L.SOURCEID, L.TARGETID, PROPS.\"VALUE\", PROPS.\"VERSION\" FROM LINKS L " +
                "JOIN T_READING_ITEMS RI ON L.{0} = RI.ITEMID " +
                "LEFT JOIN PROPSNUM PROPS ON L.{1} = PROPS.ITEMID " +
                "WHERE L.TYPEID={2} AND (PROPS.TYPEID IS NULL OR PROPS.TYPEID={3})",
                direction == LinkDirection.Forward ? "SOURCEID" : "TARGETID",
                direction == LinkDirection.Forward ? "TARGETID" : "SOURCEID",
                _storeService.GetTypeId(linkType, Driver),
                _storeService.GetTypeId(propertyType, Driver));

            FbCommand readLinksCmd = Driver.CreateCommand(readLinksCmdText);
            using (FbDataReader reader = readLinksCmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    long sourceId = (long)reader[0];
                    long targetId = (long)reader[1];
                    object propertyValue = reader[2];

                    ItemInstance addedItem = AddLinkImpl(direction, items, sourceId, targetId, includeInner, linkType);
                    if (addedItem != null && propertyValue != null && !(propertyValue is DBNull))
                    {
                        if (propertyType == CommonProperties.SiblingIndex)
                            addedItem.SetSiblingIndexCache(ConversionUtils.Convert<int>(propertyValue));
                        else
                            throw new InvalidOperationException();
                    }
                }
            }

        }

        /// <summary>
        /// Reads one property table for all reading items and adds a property instance to each
        /// matching loaded item. Rows for ids not in items, such as removed or unknown items, are
        /// ignored, and unknown property types are traced and skipped. Values are converted with
        /// ConvertPropertyFromDbType using the property's declared value type, and a row that fails
        /// is traced and skipped.
        /// </summary>
        private void ReadItemsProps(Dictionary<long, ItemInstance> items, string tableName, StoreValueType valueType)
        {
            FbCommand cmd = Driver.CreateCommand(
                string.Format("SELECT P.ITEMID, P.TYPEID, P.\"VALUE\" FROM {0} P " +
                "JOIN T_READING_ITEMS RI ON P.ITEMID = RI.ITEMID", tableName));
            using (FbDataReader reader = cmd.ExecuteReader())
            {

                while (reader.Read())
                {
                    long itemId = (long)reader[0];
                    ItemInstance item;
                    if (items.TryGetValue(itemId, out item))
                    {
                        try
                        {
                            int typeId = (int)reader[1];
                            AlvaVio.Framework.Core.DataModel.Types.PropertyType propType = _storeService.FindTypeById(typeId) as AlvaVio.Framework.Core.DataModel.Types.PropertyType;
                            if (propType == null)
                            {
                                TimedTrace.WriteTimedAndShow("!!!Не найден тип свойства typeId = {0} itemId = {1} value = {2}", typeId, itemId, reader[2]);
                                continue;
                            }
                            object value = ConvertPropertyFromDbType(valueType, propType.ValueType, reader[2]);
                            // The instance is bound to its item and given its value through
                            // SetValueInternal before it is added.
                            PropertyInstance propInstance = (PropertyInstance)propType.CreateInstance();
                            propInstance.Item = item;
                            propInstance.SetValueInternal(value);
                            item.AddProperty(propInstance);
                        }
                        catch (Exception ex)
                        {
                            TimedTrace.WriteException(ex, itemId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds (when loaded is true) or removes this session's LOADED_ITEMS row for each id, one
        /// statement per id; an empty list does nothing.
        /// </summary>
        protected override void WriteLoadedList(IList<long> itemsId, bool loaded)
        {
            FbCommand cmd = Driver.CreateCommand(loaded ?
                "INSERT INTO LOADED_ITEMS(SESSIONID, ITEMID) VALUES(@SESSIONID, @ITEMID)" :
                "DELETE FROM LOADED_ITEMS WHERE SESSIONID = @SESSIONID AND ITEMID = @ITEMID");
            Driver.AddParameter(cmd, 0, "@SESSIONID", FbDbType.BigInt, _storeService.SessionId);
            foreach (long itemId in itemsId)
            {
                Driver.AddParameter(cmd, 1, "@ITEMID", FbDbType.BigInt, itemId);
                cmd.ExecuteNonQuery();
            }
        }
        
        #endregion

        #region Операции контроля версий

        /// <summary>
        /// Writes the version-control part of a new transaction. For RevertToOldTrans,
        /// REVERT_TO_OLD_TRANS is called with the new and old transaction ids; any other action
        /// type writes nothing here.
        /// </summary>
        private void WriteVersionControlData(long transId, VersionControlData versionControlData, NotifyActionEventType eventType)
        {
            switch(versionControlData.Action.ActionType)
            {
                case VersionControlActionType.RevertToOldTrans:
                    {
                        FbCommand cmd = Driver.CreateCommand("REVERT_TO_OLD_TRANS");
                        cmd.CommandType = System.Data.CommandType.StoredProcedure;
                        Driver.AddParameter(cmd, 0, "@TRANSID", FbDbType.BigInt, transId);
                        Driver.AddParameter(cmd, 1, "@OLDTRANSID", FbDbType.BigInt, versionControlData.Action.OldTransId);
                        cmd.ExecuteNonQuery();

                        break;
                    }
            }
        }
        #endregion

    }
}
