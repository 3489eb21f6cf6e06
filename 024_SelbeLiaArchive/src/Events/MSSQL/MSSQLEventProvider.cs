/*
 * Connects the events archive to SQL Server. It creates the writer, tracking, enumerator and
 * cleaner for this backend, each given this provider, and supplies them with connections, the
 * project ID and checks of required database objects through an MSSQLObjectsManager. Init builds
 * the manager, and GeneralInitializationBeforeRuntime registers it, caches the project ID and runs
 * table and tracing checks. The Connection getter records connection success or failure in trace
 * status and raises system conditions while running.
 */
using System;

using SelbeLia.Archive.Events.Cleaning;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Common.Events;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using AlvaVio.Library;
using SelbeLia.DB;
using SelbeLia.DB.Drivers;
using static SelbeLia.Archive.Common.ObjectManager.DBObjectManager;

using System.Data.SqlClient;
using SelbeLia.Archive.Common.MSSQL;

using SelbeLia.Archive.Common.ObjectManager;

namespace SelbeLia.Archive.Events.MSSQL
{
    public class MSSQLEventProvider : DBProviderBase
    {
        #region Config
        private string ExternalConfigFilePath => GetExternalConfigFilePath(Project, @"DBScripts\EventsArchive\MSSQL\EventsMSSQLObjectsConfig.xml");
        #endregion

        #region InitializationAfterBalancerProxyLoad  

        protected override void Init(DBConnectorHlp connector)
        {
            base.Init(connector);
            // The lambda defers connection creation, so the manager obtains a connection through
            // the Connection getter each time it calls it.
            _objectsManager = MSSQLObjectsManager.New(() => Connection, $@"EventsMSSQLObjectsConfig.xml", GetType(), ExternalConfigFilePath, true, Project.ErrorTracer);
            
        }

        protected override ProviderTrackingBase CreateTracking(int currentCompID)
        {
            return MSSQLTracking.New(this, currentCompID);
        }

        protected override EventWriterBase CreateWriter(int currentCompID)
        {
            return MSSQLWriter.New(this, currentCompID);
        }

        public override OneSourceEnumeratorBase CreateOneSourceEnumerator(EventFilterData filter, bool inverse, ITreeItemHlp currentItem)
        {
            return MSSQLEnumerator.New(this, filter, inverse, currentItem);
        }
        public override CleanerBase CreateCleaner()
        {
            return MSSQLCleaner.New(this);
        }

        #endregion

        #region InitializationAfterBalancerProxyLoad  

        /// <summary>
        /// Order matters: the manager is registered before ReadProjectID uses it, and the ID is
        /// cached before the table and tracing checks.
        /// </summary>
        public override void GeneralInitializationBeforeRuntime()
        {
            InitManager(_objectsManager);

            _projectID = ReadProjectID();
            
            _objectsManager.CheckForEventTablesFunctionality();

            _objectsManager.CheckTracingFunctionality();
        }

        public override void GeneralDeninitializationAfterRuntime()
        {
            // After this, ProjectID falls back to querying the database on every access.
            _projectID = null;
        }

        private int ReadProjectID()
        {
            using (SqlConnection connection = Connection)
            {
                _objectsManager.CheckGetProjectIDFunctionality(); 
                return StoredProceduries.Instance.GetProjectID(ProjectName, connection);
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Every caller in these files disposes the returned connection with using.
        /// </summary>
        public SqlConnection Connection
        {
	        get
	        {
                var connectionErrorConfiguration = false;
                var connectionErrorLogon = false;
                try
                {
                    var retVal = DbDriver.SqlConnection;
                    // Success clears the error state and marks the trace category good; the catch
                    // records failure and rethrows, so callers still see the exception.
                    _connectionState.SetError(false, out connectionErrorConfiguration, out connectionErrorLogon);
                    TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, true);
                    return retVal;
                }
                catch (Exception)
                {
                    _connectionState.SetError(true, out connectionErrorConfiguration, out connectionErrorLogon);          
                    TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, false);
                    throw;
                }
                finally
                {
                    // While running, the disconnect condition is raised with EventOn when SetError
                    // sets the configuration flag, and with EventOff when it sets the logon flag.
                    if (Runtime && connectionErrorConfiguration)
                    {
                        AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorEventDisconnect, ConnectorID, _connectionErrorMessage, EventStatus.EventOn, DateTime.UtcNow, 0L);
                    }

                    if (Runtime && connectionErrorLogon)
                    {
                        AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorEventDisconnect, ConnectorID, _connectionErrorMessage, EventStatus.EventOff, DateTime.UtcNow, 0L);
                    }
                }
	
	        }
        }

        public int ProjectID
        {
            get
            {
                // Cached between init and deinit; otherwise each access opens a connection and
                // calls the project-ID procedure.
                if (_projectID != null)
                    return (int)_projectID;
                return ReadProjectID();
            }
        }

        public override DBObjectManager ObjectManager => _objectsManager;

        private MSSQLDriver DbDriver => (MSSQLDriver)_connector.Driver;

        #endregion

        #region Check Functionality

        /// <summary>
        /// Each check forwards to the object manager without passing the given connection.
        /// </summary>
        public void CheckWriteEventFunctionality(SqlConnection connection)
        {
            _objectsManager.CheckWriteEventFunctionality();
        }
        public void CheckReadEventFunctionality(SqlConnection connection)
        {
            _objectsManager.CheckReadEventFunctionality();
        }

        public void CheckForRemoveChangesByTimeFunctionality(SqlConnection connection)
        {
            _objectsManager.CheckForRemoveChangesByTimeFunctionality();
        }

        public void CheckForRemoveDataByTimeFunctionality(SqlConnection connection)
        {
            _objectsManager.CheckForRemoveDataByTimeFunctionality();
        }

        public void CheckAckEventFunctionality(SqlConnection connection)
        {
            _objectsManager.CheckAckEventFunctionality();
        }
        #endregion

        #region Fields

        private MSSQLObjectsManager _objectsManager;
        /// <summary>
        /// Null until GeneralInitializationBeforeRuntime and after deinitialization.
        /// </summary>
        private int? _projectID;

        #endregion
    }
}
