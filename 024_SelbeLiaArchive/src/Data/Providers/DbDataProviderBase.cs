/*
 * Base class for database-backed archive providers. CreateProvider picks an MSSQL, Oracle or
 * Firebird subclass from the connector's provider type. The constructor works out the computer
 * that owns the connector, whether that computer is the runtime system host, and whether the
 * driver reports the feature. Start calls PrepareDb, which subclasses implement, and
 * ReadScriptFromResources gives them script statements. Before a write, CanExecuteWrite combines
 * the base check, a minimum write period measured from the last ProcessCache call, and
 * WriteEnabledByFeauture.
 */
using System;
using System.Text;
using System.Collections;
using System.IO;

using SelbeLiaLib;
using SelbeLia.Hlp;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.ObjectManager;
using System.Reflection;
using SelbeLia.Archive.Data.Persistence;
using SelbeLia.Archive.Data.Providers.Firebird;
using SelbeLia.Common;
using SelbeLia.Cycles;
using SelbeLia.RT;
using SelbeLia.Archive.Data.Providers.Oracle;
using SelbeLia.Services;

namespace SelbeLia.Archive.Data.Providers
{
    /// <summary>
    /// Базовый класс для источников данных, основанных на БД.
    /// </summary>
    public abstract class DbDataProviderBase : DataProviderBase
    {
        protected DBConnectorHlp _connector;
        protected ErrorTracerHlp _errorTracer;
        private bool _mainArchiveComputer;
        private bool _feauturePresent;
        /// <summary>
        /// Stays DateTime.MinValue until the first ProcessCache call, so the minimum write period
        /// has no effect before the first write.
        /// </summary>
        private DateTime _lastWriteTime;

        /// <summary>
        /// Компьютер, которому принадлежит БД-коннектор
        /// </summary>
        protected ITreeItemHlp MainCompForDb { get; private set; }

        public DbDataProviderBase(DataServer server, DBConnectorHlp connector)
            : base(server, connector.Name)
        {
            _connector = connector;
            _id = _connector.ID;
            _errorTracer = _connector.Project.ErrorTracer;
            MainCompForDb = _connector.TreeItemHlp != null ? _connector.TreeItemHlp.GetParent(EParentType.ptDirect) : null; 
            // True only in RT mode when the connector has a tree item and its direct parent is the
            // project's runtime system host.
            _mainArchiveComputer = _connector.TreeItemHlp != null && _server.RTMode && _server.Project != null && MainCompForDb == _server.Project.RTSystemHost;
            // Outside RT mode the feature counts as present, so WriteEnabledByFeauture returns
            // true at once.
            _feauturePresent = !_server.RTMode || _connector.Driver.IsFeauturePresent;
        }

        /// <summary>
        /// Makes the missing-archive-server error appear once per provider instance rather than on
        /// every write check.
        /// </summary>
        private bool _writeEnabledByFeatureMessage;

        public override bool WriteEnabledByFeauture
        {
            get
            {
                if (_feauturePresent)
                    return true;

                // Without the driver feature, writing needs the owning computer to be in normal
                // state.
                if (MainCompForDb.RTItemState != ERTItemState.rtisNormal)
                    return false;

                // A parent that is not a ComputerHlp skips the info checks and gets true.
                if (MainCompForDb is ComputerHlp)
                {
                    IMSInfoManager infoManager = RTManager.Instance.GetService<IMSInfoManager>();                    

                    if (!infoManager.IsInfoReceived((ComputerHlp)MainCompForDb))
                        return false;

                    // Returns false until info for the computer has arrived and shows
                    // pfUseArchiveServer as active.
                    if (!infoManager.IsFeatureActive((ComputerHlp)MainCompForDb, EProgramFeature.pfUseArchiveServer))
                    {
                        if (!_writeEnabledByFeatureMessage)
                        {
                            _writeEnabledByFeatureMessage = true;
                            RTManager.Instance.ScanManager.ErrorTracer.ReportError(
                                string.Format("На компьютере '{0}' должен быть запущен сервер архивов MAS. Запись данных отключена.",
                                MainCompForDb.Name));
                        }

                        return false;
                    }
                }

                return true;
            }
        }

        public static DbDataProviderBase CreateProvider(DataServer server, DBConnectorHlp connector)
        {
            DbDataProviderBase provider = null;

            switch (connector.Provider)
            {
                case EProviderType.ptMSSQL:
                    provider = new MSSQLDataProvider(server, connector);
                    break;

                case EProviderType.ptOracle:
                    provider = new OracleDataProvider(server, connector);
                    break;

                case EProviderType.ptFirebird:
                    provider = new FirebirdDataProvider(server, connector);
                    break;

                default:
                    throw new ArgumentException("БД-коннектор не поддерживается, код " + connector.Provider);
            }

            return provider;
        }

        /// <summary>
        /// Подготовка базы: проверка и создание объектов БД архива.
        /// </summary>
        public abstract void PrepareDb();

        protected void InitManager(DBObjectManager manager)
        {
            // Hands the settings' recreate mode to the subclass's object manager.
            manager.RecreateObjectsMode = DbSettings.RecreateObjectsMode;
        }

        protected override void Start()
        {
            PrepareDb();
        }

        protected string[] ReadScriptFromResources(string scriptName)
        {
            // The resource name is resolved against the namespace of the concrete subclass's type,
            // combined with scriptName.
            var scrStr = typeof(DbDataProviderBase).Assembly.GetManifestResourceStream(GetType(), scriptName);
            using (StreamReader scriptReader = new StreamReader(scrStr))
            {
                var strings = new System.Collections.ArrayList();
                var scriptStmt = new StringBuilder();
                // Splits the script into statements at lines that are exactly "go", and joins each
                // statement's lines with "\n". Text after the last "go" is not added. For example,
                // the lines "a", "go", "b" give one statement, "a\n".
                while (scriptReader.Peek() >= 0)
                {
                    string line = scriptReader.ReadLine();
                    if (line == "go")
                    {
                        strings.Add(scriptStmt.ToString());
                        scriptStmt = new StringBuilder();
                    }
                    else
                        scriptStmt.Append(line + "\n");
                }
                return (string[])strings.ToArray(typeof(string));
            }
        }
        
        public override DataProviderSettings CreateDefaultSettings()
        {
            return new DbDataProviderSettings();
        }

        public override bool MainArchiveComputer
        {
            get { return _mainArchiveComputer; }
        }

        public DbDataProviderSettings DbSettings
        {
            get
            {
                return (DbDataProviderSettings)Settings;
            }
        }

        protected override bool CanExecuteWrite
        {
            get
            {
                // While the cycle is stopping, writing is allowed whatever the other checks say.
                if (RTCycle.State == RTCycleState.Stoping)
                    return true;

                if (!base.CanExecuteWrite)
                    return false;

                // Example: with MinWritePeriod of 10 s and the last write at t, a check at t+4 s
                // returns false and a check at t+11 s passes. The period is ignored while
                // _hasMoreData is set, and also when the clock reads earlier than _lastWriteTime.
                if (DbSettings.MinWritePeriod != TimeSpan.Zero
                    && _lastWriteTime != DateTime.MinValue
                    && !_hasMoreData  //если остались данные, надо писать пока не закончим
                    && DateTime.UtcNow > _lastWriteTime
                    && DateTime.UtcNow - _lastWriteTime < DbSettings.MinWritePeriod)
                    return false;

                if (!WriteEnabledByFeauture)
                    return false;

                return true;
            }
        }

        protected override bool ProcessCache()
        {
            // The time is set before base processing runs, so the next period is counted from when
            // this write starts.
            _lastWriteTime = DateTime.UtcNow;
            return base.ProcessCache();
        }
    }
}
