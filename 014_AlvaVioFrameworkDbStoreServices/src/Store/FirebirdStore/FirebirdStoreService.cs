using System;
using System.Collections;
using System.IO;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.DbStore.Properties;
using AlvaVio.Framework.DbStore.Services.Store.DbStore;
using AlvaVio.Library;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;

namespace AlvaVio.Framework.DbStore.Services.Store.FirebirdStore
{
    /// <summary>
    /// Хранилище проекта в базе Firebird &lt;Location&gt;/&lt;имя проекта&gt;.fdb на сервере этой машины.
    /// База создается с новым проектом по схеме Scheme/FirebirdStore.sql; системные свойства
    /// (SYSPROPS), идентификаторы типов (TYPES), пользователи и сессии хранятся в ней же.
    /// </summary>
    [ServiceDefinition(typeof(FirebirdStoreServiceConfig))]
    [ServiceRegisterType(typeof(StoreService))]
    [ServiceRegisterType(typeof(DbStoreService))]
    [ServiceRegisterType(typeof(FirebirdStoreService))]
    public class FirebirdStoreService : DbStoreService
    {
        public const string DatabaseExtension = ".fdb";

        private const string SchemeResourceName = "AlvaVio.Framework.DbStore.Services.Store.FirebirdStore.Scheme.FirebirdStore.sql";

        private const string LockFileName = "lock";

        private FileStream _lockFile;

        /// <summary>
        /// Файл базы проекта
        /// </summary>
        public string FileName
        {
            get { return Path.Combine(Location, ProjectName + DatabaseExtension); }
        }

        public override string ConnectionString
        {
            get { return GetConnectionString(FileName); }
        }

        private static string GetConnectionString(string fileName)
        {
            return new FbConnectionStringBuilder
            {
                DataSource = "localhost",
                Database = fileName,
                UserID = "SYSDBA",
                Password = "masterkey",
                Charset = "UTF8",
                Pooling = false,
            }.ToString();
        }

        public override bool IsProjectExists
        {
            get { return File.Exists(FileName); }
        }

        /// <summary>
        /// Файл блокировки есть, а держит его не этот экземпляр
        /// </summary>
        public override bool IsProjectLocked
        {
            get { return _lockFile == null && File.Exists(Path.Combine(Location, LockFileName)); }
        }

        #region Create

        protected override bool CreateProjectCore(ProjectType projectType, Hashtable hashtable)
        {
            if (IsProjectLocked)
                throw new InvalidOperationException(string.Format("Проект {0} уже существует ({1})", ProjectName, LocationBase));
            Directory.CreateDirectory(Location);
            CreateDatabase(ConnectionString);
            return base.CreateProjectCore(projectType, hashtable);
        }

        /// <summary>
        /// Новая база со схемой хранилища
        /// </summary>
        private static void CreateDatabase(string connectionString)
        {
            FbConnection.CreateDatabase(connectionString, 4096, true, false);
            string scheme;
            using (var stream = typeof(FirebirdStoreService).Assembly.GetManifestResourceStream(SchemeResourceName))
            using (var reader = new StreamReader(stream))
                scheme = reader.ReadToEnd();
            var script = new FbScript(scheme);
            script.Parse();
            using (var connection = new FbConnection(connectionString))
            {
                connection.Open();
                var batch = new FbBatchExecution(connection);
                batch.AppendSqlStatements(script);
                batch.Execute(true);
            }
        }

        protected override DbStoreThread CreateThread()
        {
            return new FirebirdStoreThread(this);
        }

        public override DbDriver GetDriver()
        {
            var driver = new FirebirdDriver();
            driver.Open(ConnectionString);
            return driver;
        }

        #endregion Create

        #region Sessions

        /// <summary>
        /// Новая сессия текущего пользователя этой машины
        /// </summary>
        protected override void CreateSession(DbDriver driver)
        {
            var fb = (FirebirdDriver)driver;
            var userName = Environment.UserName;
            var cmd = fb.CreateCommand("SELECT USERID FROM USERS WHERE USERNAME = @USERNAME");
            fb.AddParameter(cmd, 0, "@USERNAME", FbDbType.VarChar, 255, userName);
            var userId = cmd.ExecuteScalar();
            if (userId == null || userId is DBNull)
            {
                cmd = fb.CreateCommand("INSERT INTO USERS(USERID, USERNAME) VALUES(GEN_ID(USER_ID_GEN, 1), @USERNAME) RETURNING USERID");
                fb.AddParameter(cmd, 0, "@USERNAME", FbDbType.VarChar, 255, userName);
                userId = cmd.ExecuteScalar();
            }

            cmd = fb.CreateCommand("INSERT INTO SESSIONS(SESSIONID, USERID, HOSTNAME, STARTTIME) " +
                                   "VALUES(GEN_ID(SESSION_ID_GEN, 1), @USERID, @HOSTNAME, @STARTTIME) RETURNING SESSIONID");
            fb.AddParameter(cmd, 0, "@USERID", FbDbType.Integer, ConversionUtils.Convert<int>(userId));
            fb.AddParameter(cmd, 1, "@HOSTNAME", FbDbType.VarChar, 255, Environment.MachineName);
            fb.AddParameter(cmd, 2, "@STARTTIME", FbDbType.TimeStamp, DateTime.UtcNow);
            _sessionId = ConversionUtils.Convert<int>(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Завершение сессии: ее загруженные элементы забываются, сессия без действий удаляется
        /// </summary>
        internal protected override void EndSession(DbDriver driver)
        {
            var fb = (FirebirdDriver)driver;
            var cmd = fb.CreateCommand("DELETE FROM LOADED_ITEMS WHERE SESSIONID = @SESSIONID");
            fb.AddParameter(cmd, 0, "@SESSIONID", FbDbType.Integer, _sessionId);
            cmd.ExecuteNonQuery();
            if (_wasActionsInSession)
            {
                cmd = fb.CreateCommand("UPDATE SESSIONS SET ENDTIME = @ENDTIME WHERE SESSIONID = @SESSIONID");
                fb.AddParameter(cmd, 0, "@ENDTIME", FbDbType.TimeStamp, DateTime.UtcNow);
                fb.AddParameter(cmd, 1, "@SESSIONID", FbDbType.Integer, _sessionId);
            }
            else
            {
                cmd = fb.CreateCommand("DELETE FROM SESSIONS WHERE SESSIONID = @SESSIONID");
                fb.AddParameter(cmd, 0, "@SESSIONID", FbDbType.Integer, _sessionId);
            }
            cmd.ExecuteNonQuery();
        }

        #endregion Sessions

        #region System properties and types

        public override string GetSysProp(DbDriver driver, string name)
        {
            var fb = (FirebirdDriver)driver;
            var cmd = fb.CreateCommand("SELECT \"VALUE\" FROM SYSPROPS WHERE NAME = @NAME");
            fb.AddParameter(cmd, 0, "@NAME", FbDbType.VarChar, 100, name);
            var value = cmd.ExecuteScalar();
            return value == null || value is DBNull ? null : (string)value;
        }

        public override void SetSysProp(DbDriver driver, string name, string value)
        {
            var fb = (FirebirdDriver)driver;
            var cmd = fb.CreateCommand("UPDATE OR INSERT INTO SYSPROPS(NAME, \"VALUE\") VALUES(@NAME, @VALUE) MATCHING(NAME)");
            fb.AddParameter(cmd, 0, "@NAME", FbDbType.VarChar, 100, name);
            fb.AddParameter(cmd, 1, "@VALUE", FbDbType.VarChar, StrPropertyValueLen, value);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Идентификаторы всех известных конфигурации типов из таблицы TYPES
        /// </summary>
        protected override void LoadTypeIds(DbDriver driver)
        {
            var fb = (FirebirdDriver)driver;
            var cmd = fb.CreateCommand("SELECT TYPEID, KIND, NAME FROM TYPES");
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var type = TypesManager.Instance.TryGetType((TypeKind)ConversionUtils.Convert<int>(reader[1]), (string)reader[2]);
                    if (type != null)
                        AddTypeId(ConversionUtils.Convert<int>(reader[0]), type);
                }
            }
        }

        /// <summary>
        /// Идентификатор типа в таблице TYPES; тип, которого там нет, добавляется. Идентификатор,
        /// добавленный в записываемой транзакции, поток хранилища удаляет из кеша при ее откате.
        /// </summary>
        protected override int LoadTypeId(DbDriver driver, TypeBase typeBase)
        {
            var fb = (FirebirdDriver)driver;
            var cmd = fb.CreateCommand("SELECT TYPEID FROM TYPES WHERE KIND = @KIND AND NAME = @NAME");
            fb.AddParameter(cmd, 0, "@KIND", FbDbType.SmallInt, (short)typeBase.TypeKind);
            fb.AddParameter(cmd, 1, "@NAME", FbDbType.VarChar, 255, typeBase.TypeName);
            var typeId = cmd.ExecuteScalar();
            if (typeId != null && !(typeId is DBNull))
                return ConversionUtils.Convert<int>(typeId);

            cmd = fb.CreateCommand("INSERT INTO TYPES(TYPEID, KIND, NAME) VALUES(GEN_ID(TYPE_ID_GEN, 1), @KIND, @NAME) RETURNING TYPEID");
            fb.AddParameter(cmd, 0, "@KIND", FbDbType.SmallInt, (short)typeBase.TypeKind);
            fb.AddParameter(cmd, 1, "@NAME", FbDbType.VarChar, 255, typeBase.TypeName);
            var newTypeId = ConversionUtils.Convert<int>(cmd.ExecuteScalar());
            var thread = _storeThread as FirebirdStoreThread;
            if (thread != null)
                thread.PendingTypeIds.Add(newTypeId);
            return newTypeId;
        }

        public override void ChangeTypeInDb(DbDriver driver, TypeKind kind, string oldName, string newName)
        {
            var fb = (FirebirdDriver)driver;
            var cmd = fb.CreateCommand("UPDATE TYPES SET NAME = @NEWNAME WHERE KIND = @KIND AND NAME = @OLDNAME");
            fb.AddParameter(cmd, 0, "@NEWNAME", FbDbType.VarChar, 255, newName);
            fb.AddParameter(cmd, 1, "@KIND", FbDbType.SmallInt, (short)kind);
            fb.AddParameter(cmd, 2, "@OLDNAME", FbDbType.VarChar, 255, oldName);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Сведения о проекте дополняются совместимыми типами проектов - свойством корневого элемента
        /// </summary>
        protected override void CreateProjectInfoCore(PersistProjectInfo info)
        {
            base.CreateProjectInfoCore(info);
            if (!IsProjectExists)
                return;
            using (var fb = (FirebirdDriver)GetDriver())
            {
                var cmd = fb.CreateCommand("SELECT P.\"VALUE\" FROM PROPSSTR P JOIN TYPES T ON T.TYPEID = P.TYPEID " +
                                           "WHERE P.ITEMID = @ITEMID AND T.KIND = @KIND AND T.NAME = @NAME");
                fb.AddParameter(cmd, 0, "@ITEMID", FbDbType.BigInt, ConversionUtils.Convert<long>(GetSysProp(fb, SysPropRootItemId)));
                fb.AddParameter(cmd, 1, "@KIND", FbDbType.SmallInt, (short)TypeKind.Property);
                fb.AddParameter(cmd, 2, "@NAME", FbDbType.VarChar, 255, CommonProperties.CompatibleProjectTypes.TypeName);
                var value = cmd.ExecuteScalar();
                info.CompatibleProjectTypes = value == null || value is DBNull ? null : (string)value;
            }
        }

        #endregion System properties and types

        #region Save, export, compact

        /// <summary>
        /// Сохранение в другом месте: база копируется туда резервной копией сервера; открытый проект
        /// переходит на новую базу
        /// </summary>
        public override void SaveProjectAs(string locationBase, string projectName, ILongOperation longOperation)
        {
            var target = Path.GetFullPath(Path.Combine(locationBase, projectName));
            if (target.StartsWith(Path.GetFullPath(Location) + Path.DirectorySeparatorChar))
                throw new InvalidOperationException(Resources.FirebirdStoreService_SaveProjectAs_Нельзя_сохранить_проект_в_собственную_подпапку);

            if (ProjectInstance == null)
            {
                CopyDatabase(ConnectionString, Path.Combine(target, projectName + DatabaseExtension));
                SetLocationByProjectName(locationBase, projectName);
                return;
            }
            // The store thread writes the queued transactions and leaves the old base; the version
            // history reads the new one from then on.
            SaveProject();
            _storeThread.Dispose();
            StoreInstance.GetService<DbStore.VersionControl.DbStoreVersionControlService>()?.CloseDriver();
            CopyDatabase(ConnectionString, Path.Combine(target, projectName + DatabaseExtension));
            base.SaveProjectAs(locationBase, projectName, longOperation);
            _storeThread = CreateThread();
            _storeThread.Start();
        }

        public override void ExportProject(string targetPath, ExportProjectFlags flags = ExportProjectFlags.None, string projectName = null)
        {
            projectName = projectName ?? ProjectName;
            var target = Path.Combine(targetPath, projectName, projectName + DatabaseExtension);
            if (File.Exists(target))
            {
                if ((flags & (ExportProjectFlags.Force | ExportProjectFlags.Overwrite)) == 0)
                    throw new InvalidOperationException(string.Format("Проект {0} уже существует ({1})", projectName, targetPath));
                File.Delete(target);
            }
            CopyDatabase(ConnectionString, target);
        }

        /// <summary>
        /// Копия базы: резервная копия сервера восстанавливается в новый файл
        /// </summary>
        private static void CopyDatabase(string connectionString, string targetFileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(targetFileName));
            var backupFile = Path.Combine(Path.GetDirectoryName(targetFileName), Guid.NewGuid().ToString("N") + ".fbk");
            try
            {
                // Verbose: Execute reads the service output, so it returns when the service is done.
                var backup = new FirebirdSql.Data.Services.FbBackup { ConnectionString = connectionString, Verbose = true };
                backup.BackupFiles.Add(new FirebirdSql.Data.Services.FbBackupFile(backupFile, null));
                backup.Execute();
                var restore = new FirebirdSql.Data.Services.FbRestore
                {
                    ConnectionString = GetConnectionString(targetFileName),
                    Options = FirebirdSql.Data.Services.FbRestoreFlags.Create,
                    Verbose = true,
                };
                restore.BackupFiles.Add(new FirebirdSql.Data.Services.FbBackupFile(backupFile, null));
                restore.Execute();
            }
            finally
            {
                if (File.Exists(backupFile))
                    File.Delete(backupFile);
            }
        }

        /// <summary>
        /// Сжатие базы резервным копированием и восстановлением на сервере (проект должен быть закрыт)
        /// </summary>
        public override void CompactProject()
        {
            FirebirdDriver.CompactDb(ConnectionString);
        }

        #endregion Save, export, compact

        #region Lock

        /// <summary>
        /// Закрытый проект освобождает свое расположение
        /// </summary>
        public override void ProjectDisposed()
        {
            base.ProjectDisposed();
            UnLockFile(false);
        }

        protected override void LockFile(bool saveOperation)
        {
            if (_lockFile != null)
                return;
            Directory.CreateDirectory(Location);
            _lockFile = File.Open(Path.Combine(Location, LockFileName), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }

        protected override void UnLockFile(bool saveOperation)
        {
            if (_lockFile == null)
                return;
            _lockFile.Close();
            _lockFile = null;
            var path = Path.Combine(Location, LockFileName);
            if (File.Exists(path))
                File.Delete(path);
        }

        #endregion Lock
    }
}
