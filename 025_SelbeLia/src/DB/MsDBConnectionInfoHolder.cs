/*
 * Supplies the connection settings of one database connector to callers of
 * IDBConnectionInfoHolder. Each value is read from the connector's ADO connection object on every
 * access rather than cached.
 */
namespace SelbeLia.DB
{
    using AlvaVio.Library;
    using SelbeLia.Hlp;
    using SelbeLiaLib;

    public class MsDBConnectionInfoHolder : IDBConnectionInfoHolder
    {
        private IProjectHlp _project;

        private MsDBConnectionInfoHolder() { }

        /// <summary>
        /// Instances come only from New, which runs Init at once, so Connector and the project are
        /// set before any property is read.
        /// </summary>
        public static IDBConnectionInfoHolder New(DBConnectorHlp connectorHlp)
        {
            var holder = new MsDBConnectionInfoHolder();
            holder.Init(connectorHlp);

            return holder;
        }

        private void Init(DBConnectorHlp connectorHlp)
        {
            Connector = connectorHlp;
            ID = Connector.ID;
            _project = Connector.Project;

            // True only in runtime, outside login, and when the connector's tree item sits
            // directly under the project's runtime system host. The && chain stops before Parent
            // is touched if an earlier test fails.
            IsMainArchiveComputer = _project.InRuntime && !_project.InLogin && connectorHlp.TreeItemHlp != null && connectorHlp.TreeItemHlp.Parent == _project.RTSystemHost; //В XPRT после подключения нельзя обращаться к SysNode.ParentNode 
        }

        private AdoConnectionHlp AdoconnectionObj { get { return Connector.AdoConnectionObject; } }

        public string Servers
        {
            get
            {
                var result = AdoconnectionObj.Server;

                // Outside runtime the stored server text goes through ServerNamesEntry and only
                // its Current part is returned; in runtime the raw value is returned.
                if (!_project.InRuntime)
                    result = new ServerNamesEntry(result).Current;

                return result;
            }
        }

        public string Database
        {
            get { return AdoconnectionObj.Database; }
        }

        public string UserName
        {
            get { return AdoconnectionObj.UserName; }
        }

        public string UserPassword
        {
            get { return AdoconnectionObj.UserPassword; }
        }

        public bool IntegratedAuth
        {
            get { return AdoconnectionObj.IntegratedAuth; }
        }

        public EProviderType ProviderType
        {
            get { return AdoconnectionObj.Provider; }
        }

        public int ID { get; private set; }

        public bool IsMainArchiveComputer { get; private set; }

        public DBConnectorHlp Connector { get; private set; }
    }
}
