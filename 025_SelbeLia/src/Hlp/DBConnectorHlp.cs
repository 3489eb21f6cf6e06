/*
 * Exposes a database connector item: its stored settings, its database driver and the ADO
 * connection of its function-block object. Settings are cached until an unlock or cleared-items
 * notification, while Driver and AdoConnectionObject build fresh objects on each access.
 */
using SelbeLia.DB;
using SelbeLia.Hlp.Settings;
using SelbeLiaLib;
using System;

namespace SelbeLia.Hlp
{
    public class DBConnectorHlp : ITreeItemHlp
    {
        IDBDriversService _dbDriversService;
        DBConnectorSettings _settings;

        public DBConnectorHlp(ITreeItem treeItem) : base(treeItem)
        {
        }
        public DBConnectorSettings Settings
        {
            get
            {
                if (_settings == null)
                    _settings = DBConnectorSettings.Load(this);
                return _settings;
            }
        }

        public virtual string ConnectionString => Driver.ConnectionString;
        /// <summary>
        /// A new wrapper on each call; because the wrapper forwards straight to the connector's
        /// connection, the Database, Server, UserName and UserPassword setters change that
        /// connection directly.
        /// </summary>
        public AdoConnectionHlp AdoConnectionObject => new AdoConnectionHlp((IAdoConnection)((IDbConnector)FBObject).Connection);
        public virtual EProviderType Provider => Driver.Type;
        public SelbeLia.DB.IDBDriver Driver
        {
            get
            {
                // The driver service is fetched from the project once and then reused.
                if (_dbDriversService == null)
                    _dbDriversService = Project.GetService<IDBDriversService>();
                IDBConnectionInfoHolder _connectionInfoHolder = MsDBConnectionInfoHolder.New(this);
                // In runtime outside login, the driver comes from the service's cache; otherwise a
                // new driver is created on every access.
                if (Project.InRuntime && !Project.InLogin)
                    return _dbDriversService.GetDriverFromCache(_connectionInfoHolder);
                return _dbDriversService.CreateNewDriver(_connectionInfoHolder);
            }
        }

        public string Database { get => AdoConnectionObject.Database; set => AdoConnectionObject.Database = value; }
        public string Server { get => AdoConnectionObject.Server; set => AdoConnectionObject.Server = value; }
        public string UserName { get => AdoConnectionObject.UserName; set => AdoConnectionObject.UserName = value; }
        public string UserPassword { get => AdoConnectionObject.UserPassword; set => AdoConnectionObject.UserPassword = value; }
        public bool EnableArchiveExport { get => ((IDbConnector)FBObject).EnableArchiveExport; set => ((IDbConnector)FBObject).EnableArchiveExport = value; }

        public override void OnItemNotify(EItemWrapperNotifyKind kind, object data, uint flags)
        {
            if (kind == EItemWrapperNotifyKind.enUnlock || kind == EItemWrapperNotifyKind.enClearItems)
            {
                // Forces Settings to reload on the next read.
                _settings = null;
            }
            base.OnItemNotify(kind, data, flags);
        }
    }
}
