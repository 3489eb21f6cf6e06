/*
 * Reads the version-control history kept in a Firebird store: sessions, the transaction log, and
 * the item, link and property changes recorded for each transaction. It can also clear a range of
 * transactions through a stored procedure. Every query goes through FirebirdDriver, which is the
 * base Driver cast to the Firebird type. Each reader is disposed by a using block. The onlyLoaded
 * variants join LOADED_ITEMS for the current DbStoreService.SessionId, so only changes to items
 * loaded in this session come back. Stored type ids are turned back into types through
 * DbStoreService.FindTypeById.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AlvaVio.Library.DB;
using FirebirdSql.Data.FirebirdClient;
using System.Data;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.VersionControl;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using System.Globalization;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore.VersionControl
{
	internal class FirebirdStoreVersionControlService : DbStoreVersionControlService
	{
		/// <summary>
		/// Casts the inherited Driver, so the cast throws InvalidCastException if the service was
		/// given a driver that is not a FirebirdDriver.
		/// </summary>
		public FirebirdDriver FirebirdDriver
		{
			get { return (FirebirdDriver)Driver; }
		}

		protected override List<SessionInfo> ReadSessions()
		{
			var res = new List<SessionInfo>();
			var cmd = FirebirdDriver.CreateCommand("SELECT SESSIONID, HOSTNAME, STARTTIME, ENDTIME, USERNAME FROM SESSIONS S, USERS U WHERE S.USERID = U.USERID ORDER BY SESSIONID");
			using (var r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					var sessionId = ConversionUtils.Convert<int>(r[0]);
					var hostName = (string)r[1];
					var startTime = DBConverter.ConvertDBTime(r[2]).Value;
					var endTime = DBConverter.ConvertDBTime(r[3]);
					var userName = (string)r[4];
					res.Add(new SessionInfo(this, sessionId, hostName, startTime, endTime, userName));
				}
			}
			// Fills gaps in the session id sequence with placeholder sessions that have an empty
			// host and user, the previous session's start time and no end time. An insert at i
			// becomes res[i], so the next pass compares against it and a gap wider than one is
			// filled step by step. For example, ids 3, 6 become 3, 4, 5, 6.
			for (var i = 1; i < res.Count; i++)
			{
				if (res[i].SessionId > res[i - 1].SessionId + 1)
				{
					// добавляем пропущенные сессии, которые не попали в базу в связи с тем, что при конвертации {конв 2.0} разрывались связи
					res.Insert(i, new SessionInfo(this, res[i - 1].SessionId + 1, "", res[i - 1].StartTime, (DateTime?)null, ""));
				}
			}
			return res;
		}

		public override TransactionLiteInfo ReadLastTransInfo()
		{
			StoreInstance.ProjectInstance.RequestItems(null, null, true);
			var info = new TransactionLiteInfo();
			var lastTransIdStr = ((DbStoreService)StoreInstance.StoreService).GetSysProp(FirebirdDriver, "LastTransId");
			var lastCommitTimeStr = ((DbStoreService)StoreInstance.StoreService).GetSysProp(FirebirdDriver, "LastTransCommitTime");
			// Uses the cached system properties only when both parse: the id as a long and the
			// time in the round-trip "o" format, read as UTC when no offset is given. Because &&
			// short-circuits, the time is not parsed when the id fails.
			if (!(long.TryParse(lastTransIdStr, out info.TransId)
				&& DateTime.TryParseExact(lastCommitTimeStr, "o", null, DateTimeStyles.AssumeUniversal, out info.CommitTime)))
			{
				// Falls back to the newest TRANS_LOG row. If the table is empty, info keeps
				// whatever the failed parse attempt left in it.
				FbCommand cmd = FirebirdDriver.CreateCommand("SELECT FIRST 1 TRANSID, COMMITTIME FROM TRANS_LOG ORDER BY TRANSID DESC");
				using (FbDataReader r = cmd.ExecuteReader())
				{
					if (r.Read())
					{
						info.TransId = ConversionUtils.Convert<long>(r[0]);
						DateTime? cTime = DBConverter.ConvertDBTime(r[1]);
						if (cTime.HasValue)
							info.CommitTime = cTime.Value;
					}
				}
			}

			return info;
		}

		public override TransactionInfo ReadTransaction(long transId)
		{
			// These defaults are what the returned info carries when no TRANS_LOG row matches
			// transId: an empty name, DateTime.MinValue and flags 0.
			string transName = "";
			DateTime ncTime = DateTime.MinValue;
			int flags = 0;
			var cmd = FirebirdDriver.CreateCommand("SELECT TRANSNAME, COMMITTIME, FLAGS FROM TRANS_LOG WHERE TRANSID = @TRANSID");
			FirebirdDriver.AddParameter(cmd, 0, "@TRANSID", FbDbType.BigInt, transId);
			using (var r = cmd.ExecuteReader())
			{
				if (r.Read())
				{
					transName = (string)r[0];
					ncTime = DBConverter.ConvertDBTime(r[1]).Value;
					flags = ConversionUtils.Convert<int>(r[2]);
				}
			}
			return new TransactionInfo(this, transId, transName, ncTime, flags);
		}

		public override List<TransactionInfo> ReadTransactions(int sessionId)
		{
			var res = new List<TransactionInfo>();
			FbCommand cmd = FirebirdDriver.CreateCommand("SELECT TRANSID, TRANSNAME, COMMITTIME, FLAGS FROM TRANS_LOG WHERE SESSIONID = @SESSIONID ORDER BY TRANSID");
			// The int sessionId is bound as a BigInt parameter.
			FirebirdDriver.AddParameter(cmd, 0, "@SESSIONID", FbDbType.BigInt, sessionId);
			using (FbDataReader r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					var transId = ConversionUtils.Convert<long>(r[0]);
					var transName = ConversionUtils.Convert<string>(r[1]) ?? "";
					var ncTime = DBConverter.ConvertDBTime(r[2]).Value;
					var flags = ConversionUtils.Convert<int>(r[3]);
					res.Add(new TransactionInfo(this, transId, transName, ncTime, flags));
				}
			}
			return res;
		}

		public override List<ItemData> ReadTransactionItems(long transId, bool onlyLoaded)
		{
			var res = new List<ItemData>();
			var cmd = FirebirdDriver.CreateCommand(
				  (onlyLoaded ?
					  "SELECT ACTIONTYPE, TI.ITEMID, TYPEID, OLDTYPEID FROM TRANS_ITEMS TI, LOADED_ITEMS LI "
						+ " WHERE TRANSID = @TRANSID AND TI.ITEMID = LI.ITEMID AND LI.SESSIONID = @SESSIONID"
					  :
						"SELECT ACTIONTYPE, ITEMID, TYPEID, OLDTYPEID FROM TRANS_ITEMS WHERE TRANSID = @TRANSID"
				));
			FirebirdDriver.AddParameter(cmd, 0, "@TRANSID", FbDbType.BigInt, transId);
			// The @SESSIONID parameter exists only in the onlyLoaded query, so it is added only
			// then.
			if (onlyLoaded) FirebirdDriver.AddParameter(cmd, 1, "@SESSIONID", FbDbType.Integer, DbStoreService.SessionId);
			using (var r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					var action = (EntryActionType)ConversionUtils.Convert<int>(r[0]);
					var itemId = ConversionUtils.Convert<long>(r[1]);
					var typeId = ConversionUtils.Convert<int>(r[2]);
					// A NULL OLDTYPEID is read as type id 0 before the lookup.
					var oldTypeId = r[3] is DBNull ? 0 : ConversionUtils.Convert<int>(r[3]);
					res.Add(new ItemData(action, itemId, (ItemType)DbStoreService.FindTypeById(typeId), (ItemType)DbStoreService.FindTypeById(oldTypeId)));
				}
			}
			return res;
		}

		public override List<LinkData> ReadTransactionLinks(long transId, bool onlyLoaded)
		{
			var res = new List<LinkData>();
			var cmd = FirebirdDriver.CreateCommand(
				  (onlyLoaded ?
					  "SELECT DISTINCT ACTIONTYPE, SOURCEID, TARGETID, TYPEID FROM TRANS_LINKS TL, LOADED_ITEMS LI "
						+ " WHERE TRANSID = @TRANSID AND (SOURCEID = LI.ITEMID OR TARGETID = LI.ITEMID) AND LI.SESSIONID = @SESSIONID"
					  :
						"SELECT ACTIONTYPE, SOURCEID, TARGETID, TYPEID FROM TRANS_LINKS WHERE TRANSID = @TRANSID"
				));
			FirebirdDriver.AddParameter(cmd, 0, "@TRANSID", FbDbType.BigInt, transId);
			if (onlyLoaded) FirebirdDriver.AddParameter(cmd, 1, "@SESSIONID", FbDbType.Integer, DbStoreService.SessionId);
			using (var r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					var action = (EntryActionType)ConversionUtils.Convert<int>(r[0]);
					var sourceId = ConversionUtils.Convert<long>(r[1]);
					var targetId = ConversionUtils.Convert<long>(r[2]);
					var typeId = ConversionUtils.Convert<int>(r[3]);
					res.Add(new LinkData(action, sourceId, targetId, (LinkType)DbStoreService.FindTypeById(typeId)));

				}
			}
			return res;
		}

		public override List<PropertyData> ReadTransactionProps(long transId, bool onlyLoaded, bool loadAllValues)
		{
			var res = new List<PropertyData>();
			// Results are appended in a fixed order: string properties, then numeric, then blob.
			// String and numeric values are always read, while blob values are read only when
			// loadAllValues is set.
			ReadTransactionPropsOfType(res, transId, onlyLoaded, "TRANS_PROPSSTR", true);
			ReadTransactionPropsOfType(res, transId, onlyLoaded, "TRANS_PROPSNUM", true);
			ReadTransactionPropsOfType(res, transId, onlyLoaded, "TRANS_PROPSBLOB", loadAllValues);
			return res;
		}

		private void ReadTransactionPropsOfType(List<PropertyData> res, long transId, bool onlyLoaded, string tableName, bool loadValues)
		{
			// Builds the query from the flags. For example, tableName TRANS_PROPSBLOB with
			// onlyLoaded true and loadValues false gives "SELECT ACTIONTYPE, TP.ITEMID, TYPEID
			// FROM TRANS_PROPSBLOB TP, LOADED_ITEMS LI WHERE TRANSID = @TRANSID AND TP.ITEMID =
			// LI.ITEMID AND LI.SESSIONID = @SESSIONID".
			var cmd = FirebirdDriver.CreateCommand(string.Format(
					"SELECT ACTIONTYPE, TP.ITEMID, TYPEID" + (loadValues ? ", OLDVALUE, NEWVALUE" : "")
					  + " FROM {0} TP" + (onlyLoaded ? ", LOADED_ITEMS LI" : "")
					  + " WHERE TRANSID = @TRANSID" + (onlyLoaded ? " AND TP.ITEMID = LI.ITEMID AND LI.SESSIONID = @SESSIONID" : ""),
					tableName));
			FirebirdDriver.AddParameter(cmd, 0, "@TRANSID", FbDbType.BigInt, transId);
			if (onlyLoaded) FirebirdDriver.AddParameter(cmd, 1, "@SESSIONID", FbDbType.Integer, DbStoreService.SessionId);
			using (var r = cmd.ExecuteReader())
			{
				while (r.Read())
				{
					var action = (EntryActionType)ConversionUtils.Convert<int>(r[0]);
					var itemId = ConversionUtils.Convert<long>(r[1]);
					var propTypeId = ConversionUtils.Convert<int>(r[2]);
					object oldPropValue = null, newPropValue = null;
					var propType = (PropertyType)DbStoreService.FindTypeById(propTypeId);
					// Columns 3 and 4 exist only when loadValues added OLDVALUE and NEWVALUE to
					// the select. Otherwise both values stay null in the PropertyData.
					if (loadValues)
					{
						oldPropValue = FirebirdStoreThread.ConvertPropertyFromDbType(propType.StoreValueType, propType.ValueType, r[3]);
						newPropValue = FirebirdStoreThread.ConvertPropertyFromDbType(propType.StoreValueType, propType.ValueType, r[4]);
					}
					res.Add(new PropertyData(action, itemId, propType, oldPropValue, newPropValue));
				}
			}
		}

		public override void ClearTransactionsInfo(long minTransId, long maxTransId, bool clearUsers)
		{
			var driver = FirebirdDriver;
			// The work is done by the CLEAR_TRANS_RANGE stored procedure. The parameters are bound
			// by position in the order min id, max id, then the user-deletion flag passed as
			// SmallInt 1 or 0.
			var cmd = driver.CreateCommand("CLEAR_TRANS_RANGE");
			cmd.CommandType = CommandType.StoredProcedure;
			driver.AddParameter(cmd, 0, "@MIN_TRANSID", FbDbType.BigInt, minTransId);
			driver.AddParameter(cmd, 1, "@MAX_TRANSID", FbDbType.BigInt, maxTransId);
			driver.AddParameter(cmd, 2, "@DELETE_USERS", FbDbType.SmallInt, clearUsers ? 1 : 0);
			cmd.ExecuteNonQuery();
		}
	}
}
