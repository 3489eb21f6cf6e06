/*
 * Removes old event records from a Firebird archive by calling stored procedures. Each removal
 * works either by age (a TimeSpan back from the current UTC time) or by a row count, and targets
 * either the changes table or the data table. Each clean call gets a new connection from the
 * provider and runs the provider's object check once per cleaner. It then builds a command with
 * the project ID and an integer output Result, executes it, and returns Result when it is an int,
 * otherwise 0. Instances come only from New, which calls Init so the typed provider is set before
 * any clean call.
 */
using System;
using AlvaVio.Library;
using AlvaVio.Library.DB;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.Firebird;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Events.Cleaning;
using SelbeLia.DB.Drivers;
using FirebirdSql.Data.FirebirdClient;

namespace SelbeLia.Archive.Events.Firebird
{
  public class FirebirdCleaner : CleanerBase
  {
    /// <summary>
    /// Typed copy of the provider given to Init. Every connection, timeout and project ID the
    /// commands use comes from here.
    /// </summary>
    private FirebirdEventProvider _provider;
    /// <summary>
    /// In the changes path this flag is set before the check runs, so a check that throws is not
    /// repeated on later calls. In the data path the flag is set after the check, so a throwing
    /// check runs again next time.
    /// </summary>
    private bool _cleanChangingObjChecked;
    private bool _cleanDataObjChecked;

    #region New

    private FirebirdCleaner()
    {
    }

    public static FirebirdCleaner New(FirebirdEventProvider provider)
    {
      FirebirdCleaner instance = new FirebirdCleaner();
      instance.Init(provider);
      return instance;
    }

    /// <summary>
    /// The cast throws InvalidCastException if the base init is reached with another provider type;
    /// New only passes a FirebirdEventProvider.
    /// </summary>
    protected override void Init(DBProviderBase provider)
    {
      base.Init(provider);
      _provider = (FirebirdEventProvider) provider;
    }

    #endregion

    #region CleanChangingInternal

    protected override int CleanChangingInternal(TimeSpan depth)
    {
      // The connection is disposed when the using block ends, so the command runs and its output
      // parameter is read inside the block.
      using (FirebirdConnection connection = _provider.Connection)
      {
        if (!_cleanChangingObjChecked)
        {
          _cleanChangingObjChecked = true;
          _provider.CheckForRemoveChangesByTimeFunctionality(connection);
        }

        Pair<FbCommand, FbParameter> pair = CreateCleanChangingCommand(connection, depth);
        pair.First.ExecuteNonQuery();

        // Result comes back as an object; when the procedure leaves it null or it is not a boxed
        // int, the caller sees 0 rows removed.
        return pair.Second.Value is int ? (int) pair.Second.Value : 0;
      }
    }

    protected override int CleanChangingInternal(long rows)
    {
      using (FirebirdConnection connection = _provider.Connection)
      {
        if (!_cleanChangingObjChecked)
        {
          _cleanChangingObjChecked = true;
          _provider.CheckForRemoveChangesByTimeFunctionality(connection);
        }

        Pair<FbCommand, FbParameter> pair = CreateCleanChangingCommand(connection, rows);
        pair.First.ExecuteNonQuery();

        return pair.Second.Value is int ? (int)pair.Second.Value : 0;
      }
    }

    /// <summary>
    /// The count-based command uses the same timeout setting as the time-based one and passes rows
    /// as ValuesCount.
    /// </summary>
    private Pair<FbCommand, FbParameter> CreateCleanChangingCommand(FirebirdConnection connection, long rows)
    {
      FbCommand command = connection.CreateCommand("MASEvRemChangesByCount");
      command.CommandType = System.Data.CommandType.StoredProcedure;
      command.CommandTimeout = _provider.TimeoutRemoveChangesByTimeCommand;

      connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
      connection.AddParameter(command, 1, "ValuesCount", FbDbType.Integer, rows);
      FbParameter parameter = connection.AddParameter(command, 2, "Result", FbDbType.Integer, null, System.Data.ParameterDirection.Output);

      return new Pair<FbCommand, FbParameter>(command, parameter);
    }

    private Pair<FbCommand, FbParameter> CreateCleanChangingCommand(FirebirdConnection connection, TimeSpan depth)
    {
      FbCommand command = connection.CreateCommand("MASEvRemChangesByTime");
      command.CommandType = System.Data.CommandType.StoredProcedure;
      command.CommandTimeout = _provider.TimeoutRemoveChangesByTimeCommand;

      connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
      // The cutoff is now minus depth in UTC, passed through DBConverter.CorrectTime as a
      // timestamp; with a depth of 7 days at 10:00 UTC, MinTime is 10:00 seven days earlier.
      connection.AddParameter(command, 1, "MinTime", FbDbType.TimeStamp, DBConverter.CorrectTime(DateTime.UtcNow - depth));
      FbParameter parameter = connection.AddParameter(command, 2, "Result", FbDbType.Integer, null, System.Data.ParameterDirection.Output);

      return new Pair<FbCommand, FbParameter>(command, parameter);
    }

    #endregion

    #region CleanDataInternal

    protected override int CleanDataInternal(TimeSpan depth)
    {
      using (FirebirdConnection connection = _provider.Connection)
      {
        if (!_cleanDataObjChecked)
        {
          _provider.CheckForRemoveDataByTimeFunctionality(connection);
          _cleanDataObjChecked = true;
        }

        Pair<FbCommand, FbParameter> pair = CreateCleanDataCommand(connection, depth);
        pair.First.ExecuteNonQuery();

        return pair.Second.Value is int ? (int)pair.Second.Value : 0;
      }
    }

    protected override int CleanDataInternal(long rows)
    {
      using (FirebirdConnection connection = _provider.Connection)
      {
        if (!_cleanDataObjChecked)
        {
          _provider.CheckForRemoveDataByTimeFunctionality(connection);
          _cleanDataObjChecked = true;
        }

        Pair<FbCommand, FbParameter> pair = CreateCleanDataCommand(connection, rows);
        pair.First.ExecuteNonQuery();

        return pair.Second.Value is int ? (int)pair.Second.Value : 0;
      }
    }

    /// <summary>
    /// The count-based data command uses the data-by-time timeout, as the changes command does with
    /// its own setting.
    /// </summary>
    private Pair<FbCommand, FbParameter> CreateCleanDataCommand(FirebirdConnection connection, long rows)
    {
      FbCommand command = connection.CreateCommand("MASEvRemDataByCount");
      command.CommandType = System.Data.CommandType.StoredProcedure;
      command.CommandTimeout = _provider.TimeoutRemoveDataByTimeCommand;

      connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
      connection.AddParameter(command, 1, "ValuesCount", FbDbType.Integer, rows);
      FbParameter parameter = connection.AddParameter(command, 2, "Result", FbDbType.Integer, null, System.Data.ParameterDirection.Output);

      return new Pair<FbCommand, FbParameter>(command, parameter);
    }

    private Pair<FbCommand, FbParameter> CreateCleanDataCommand(FirebirdConnection connection, TimeSpan depth)
    {
      FbCommand command = connection.CreateCommand("MASEvRemDataByTime");
      command.CommandType = System.Data.CommandType.StoredProcedure;
      command.CommandTimeout = _provider.TimeoutRemoveDataByTimeCommand;

      connection.AddParameter(command, 0, "ProjectID", FbDbType.Integer, _provider.ProjectID);
      // The data procedure takes the cutoff as a Windows file time (100-nanosecond ticks since
      // 1601 UTC) in a BigInt, not as a timestamp; a cutoff before 1601 makes ToFileTimeUtc throw.
      connection.AddParameter(command, 1, "MinTimeFT", FbDbType.BigInt, (DateTime.UtcNow - depth).ToFileTimeUtc());
      FbParameter parameter = connection.AddParameter(command, 2, "Result", FbDbType.Integer, null, System.Data.ParameterDirection.Output);

      return new Pair<FbCommand, FbParameter>(command, parameter);
    }

    #endregion

    #region TableInfo

    /// <summary>
    /// Space used by the MASEventData table; each read of the property opens and disposes its own
    /// connection.
    /// </summary>
    protected override TableInfo DataTableInfo
    {
      get
      {
        using (FirebirdConnection connection = _provider.Connection)
          return FirebirdStoredProcedures.Instance.GetTableSpaceUsed("MASEventData", connection);
      }
    }

    /// <summary>
    /// Space used by the MASEventChanges table, reported as the cache table; like DataTableInfo, it
    /// opens a connection on each read.
    /// </summary>
    protected override TableInfo CacheTableInfo
    {
      get
      {
        using (FirebirdConnection connection = _provider.Connection)
          return FirebirdStoredProcedures.Instance.GetTableSpaceUsed("MASEventChanges", connection);
      }
    }

    #endregion
  }
}
