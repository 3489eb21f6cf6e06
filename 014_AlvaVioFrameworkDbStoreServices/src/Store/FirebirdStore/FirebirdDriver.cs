/*
 * Wraps one Firebird connection and its current transaction for the store's DbDriver base.
 * Commands are cached by text and re-bound to whatever transaction is current. Open must come
 * before transaction or command calls, and Close disposes the cached commands. Static helpers work
 * through Firebird service calls: CompactDb backs up to a temp file and restores over the
 * database. ValidateDb validates, can mend and revalidate, then falls back to a backup and restore
 * in RecoveryDb, and reports its output to the caller's error list.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Services;

using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Library;
using System.IO;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore {
  
  internal class FirebirdDriver : DbDriver {
    /// <summary>
    /// On a cache hit, the command's Transaction is reassigned when the current one changed. For
    /// example, after CommitTransaction sets it to null, a reused command is not left pointing at a
    /// finished transaction. New commands already get the current transaction.
    /// </summary>
    public FbCommand CreateCommand(string commandText) {
      FbCommand command;
      if (!_commands.TryGetValue(commandText, out command)) {
        command = CreateNewCommand(commandText);
        _commands.Add(commandText, command);
      } else
      if (_transaction != command.Transaction) {
        command.Transaction = _transaction;
      }
      return command;
    }

    /// <summary>
    /// Keyed by exact command text; entries live until Close disposes them.
    /// </summary>
    readonly Dictionary<string, FbCommand> _commands = new Dictionary<string, FbCommand>();
    
    /// <summary>
    /// The command is not cached, so the caller owns disposal.
    /// </summary>
    public FbCommand CreateNewCommand(string commandText) {
      return new FbCommand(commandText, _connection, _transaction);
    }

    /// <summary>
    /// A one-off command disposed after running, so it never enters the cache.
    /// </summary>
    public void ExecuteNewCommandNonQuery(string commandText) {
      using (var cmd = CreateNewCommand(commandText)) {
        cmd.ExecuteNonQuery();
      }
    }

    public FbParameter AddParameter(FbCommand command, int index, string name, FbDbType type, object value) { return AddParameter(command, index, name, type, 0, value, System.Data.ParameterDirection.Input); }
    public FbParameter AddParameter(FbCommand command, int index, string name, FbDbType type, int size, object value) { return AddParameter(command, index, name, type, size, value, System.Data.ParameterDirection.Input); }
    public FbParameter AddParameter(FbCommand command, int index, string name, FbDbType type, object value, System.Data.ParameterDirection direction) { return AddParameter(command, index, name, type, 0, value, direction); }
    /// <summary>
    /// An existing parameter at the index is reused, so repeated calls on a cached command
    /// overwrite Value and Direction instead of adding duplicates. Name, type and size apply only
    /// when the parameter is first added. Add appends, so indices must be used in order 0, 1, 2.
    /// </summary>
    public FbParameter AddParameter(FbCommand command, int index, string name, FbDbType type, int size, object value, System.Data.ParameterDirection direction) {
      var parameter = (index < command.Parameters.Count) ? command.Parameters[index] : command.Parameters.Add(name, type, size);
      parameter.Direction = direction;
      parameter.Value = value;
      return parameter;
    }

    public override void Open(string connectionString) {
      // The static lock serialises connection open and close across all driver instances.
      lock (_lockOpen) {
        _connection = new FbConnection(connectionString);
        _connection.Open();
      }
    }

    public override void CreateTransaction() {
      _transaction = _connection.BeginTransaction();
    }
    public override void CommitTransaction() {
      // Does nothing when no transaction is open; clearing it makes later commands run without
      // one.
      _transaction?.Commit();
      _transaction = null;
    }
    public override void RollbackTransaction() {
      // Rollback errors are traced and swallowed, and the transaction is cleared either way.
      try { _transaction?.Rollback(); } catch(Exception ex) { TimedTrace.WriteException(ex); }
      _transaction = null;
    }

    public override void Close() {
      if (_connection != null) {
        // Commands are disposed before the connection closes, and the cache is emptied so a later
        // Open starts fresh.
        foreach (var command in _commands.Values)
          command.Dispose();
        _commands.Clear();
        lock (_lockOpen) {
          _connection.Close();
        }
        _connection = null;
      }
    }
    public override bool Alive => _connection != null && _connection.State != System.Data.ConnectionState.Closed && _connection.State != System.Data.ConnectionState.Broken;

    public override void RunScript(string script) {
      // The whole script runs as a single command text.
      ExecuteNewCommandNonQuery(script);
    }

    public static void CompactDb(string connectionString) {

      var tempFileName = Path.GetTempFileName();
      // The server writes the backup file and may run as another user: it creates the file itself.
      File.Delete(tempFileName);

      var msgBackup    = new StringBuilder();
      var msgRestore   = new StringBuilder();

      // IgnoreLimbo makes the backup skip limbo transactions instead of failing on them.
      var backupService = new FbBackup() {
        ConnectionString  = connectionString,
        Options           = FbBackupFlags.IgnoreLimbo,
        Verbose           = true,
      };
      backupService.BackupFiles.Add(new FbBackupFile(tempFileName, null));
      backupService.ServiceOutput += (sender, args) => msgBackup.AppendLine(args.Message);
      backupService.Execute();

      // Create | Replace restores over the live database, rebuilding it with 4096-byte pages.
      var restoreService = new FbRestore() {
        ConnectionString  = connectionString,
        Options           = FbRestoreFlags.Create | FbRestoreFlags.Replace,
        Verbose           = true,
        PageSize          = 4096,
      };
      restoreService.BackupFiles.Add(new FbBackupFile(tempFileName, null));
      restoreService.ServiceOutput += (sender, args) => msgRestore.AppendLine(args.Message);
      restoreService.Execute();

      File.Delete(tempFileName);
    }

    /// <summary>
    /// Returns true only if a full validation produces no output. If correctErrors is set, it
    /// mends, revalidates, and as a last step runs RecoveryDb. Example: the first pass prints 3
    /// lines and correctErrors is false. Then errors gets one entry, the header plus those lines
    /// joined by newlines, and the method returns false.
    /// </summary>
    public static bool ValidateDb(string connectionString, bool correctErrors, List<string> errors) {
      var messages = new List<string>();
      try {
        var validationService = new FbValidation() {
          ConnectionString  = connectionString,
          Options           = FbValidationFlags.ValidateDatabase | FbValidationFlags.Full,
          };
        validationService.ServiceOutput += (s, e) => { messages.Add(e.Message); };
        validationService.Execute();

        if (messages.Count < 1) return true;

        if (correctErrors) {
          // Pre-mend output is dropped so that only later results are reported.
          messages.Clear();

          validationService = new FbValidation() {
            ConnectionString  = connectionString,
            Options           = FbValidationFlags.MendDatabase,
          };
          validationService.Execute();

          validationService = new FbValidation() {
            ConnectionString  = connectionString,
            Options           = FbValidationFlags.ValidateDatabase | FbValidationFlags.Full,
          };
          validationService.ServiceOutput += (s, e) => { messages.Add(e.Message); };
          validationService.Execute();

          if (messages.Count < 1) return true;
          // Cleared so that a successful recovery reports nothing; RecoveryDb is called with
          // output capture off, so it adds only an exception message.
          messages.Clear();

          return RecoveryDb(connectionString, messages, false);
        } else return false;
      } catch (Exception e) {
        // The exception message is reported by the finally block, and the method returns false.
        messages.Add(e.Message);
      } finally {
        if (messages.Count > 0) {
          var header = correctErrors? "Исправление ошибок в БД Firebird:\n" : "БД Firebird содержит ошибки:\n";
          errors.Add(header + CollectionUtils.GetArrayString(messages, 0, "\n"));
        }
      }
      return false;
    }

    /// <summary>
    /// The backup ignores checksums and skips garbage collection, then restores over the database.
    /// Returns true when both services finish; otherwise it records the exception message and
    /// returns false.
    /// </summary>
    private static bool RecoveryDb(string connectionString, List<string> messages, bool addOutputDataToMessages) {
      try {
        var tempFileName = Path.GetTempFileName();
        File.Delete(tempFileName);

        var backupService = new FbBackup() {
          ConnectionString  = connectionString,
          Options           = FbBackupFlags.IgnoreChecksums | FbBackupFlags.NoGarbageCollect,
          Verbose           = true,
        };
        backupService.BackupFiles.Add(new FbBackupFile(tempFileName, null));
        if (addOutputDataToMessages)
          backupService.ServiceOutput += (s, e) => { messages.Add(e.Message); };
        backupService.Execute();

        var restoreService = new FbRestore() {
          ConnectionString  = connectionString,
          Options           = FbRestoreFlags.Create | FbRestoreFlags.Replace,
          Verbose           = true,
          PageSize          = 4096,
        };
        restoreService.BackupFiles.Add(new FbBackupFile(tempFileName, null));
        if (addOutputDataToMessages)
          restoreService.ServiceOutput += (s, e) => { messages.Add(e.Message); };
        restoreService.Execute();

        File.Delete(tempFileName);

        return true;
      } catch(Exception ex) {
        messages.Add(ex.Message);
      }
      return false;
    }

    /// <summary>
    /// Both are null when closed or when no transaction is open.
    /// </summary>
    FbConnection   _connection;
    FbTransaction  _transaction;

    static readonly object _lockOpen = new object();

  }

}
