/*
 * Provides the Oracle back end of the event archive. Init builds the objects manager over the
 * project's configuration, and the provider then creates the enumerator, tracking, writer and
 * cleaner, each of which draws its connection, project ID, timeouts and object checks from this
 * provider. GeneralInitializationBeforeRuntime hands the manager to InitManager, caches the
 * project ID and checks the event-table and tracing objects. Connections come from the Connection
 * property, which records success or failure in the connection state and, while in runtime, raises
 * or clears a disconnect alarm.
 */
using System;
using System.Data.OracleClient;
using SelbeLia.Archive.Events.Cleaning;
using SelbeLia.Hlp.Events;
using SelbeLia.Hlp;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.DB.Drivers;
using SelbeLia.Archive.Common.Oracle;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Common.Events;
using AlvaVio.Library;
using SelbeLia.Common;

namespace SelbeLia.Archive.Events.Oracle
{
    public class OracleEventProvider : DBProviderBase
    {
        #region .  Methods .

        private string ExternalConfigFilePath
        {
            get
            {
                return SelbeLia.Archive.Common.ObjectManager.DBObjectManager.GetExternalConfigFilePath(Project, @"DBScripts\EventsArchive\Oracle\EventsOracleObjectsConfig.xml");
            }
        }

        protected override void Init(SelbeLia.Hlp.DBConnectorHlp connector)
        {
            base.Init(connector);

            // The manager gets a delegate rather than a connection, so each of its queries opens a
            // fresh one through the Connection property, including its state tracking.
            _objectsManager = OracleObjectsManager.New(
                new GetConnectionHandler(() => this.Connection),
                "EventsOracleObjectsConfig.xml",
                // здесь, highload типа EventsArchiveHighLoadOracleClient, будет не тот.
                this.GetType(),
                this.ExternalConfigFilePath,
                true,
                this.Project.ErrorTracer
            );
        }

        protected override ProviderTrackingBase CreateTracking(int currentCompID)
        {
            return OracleTracking.New(
                this,
                currentCompID
            );
        }

        protected override EventWriterBase CreateWriter(int currentCompID)
        {
            return OracleWriter.New(
                this,
                currentCompID
            );
        }

        public override OneSourceEnumeratorBase CreateOneSourceEnumerator(
            SelbeLia.Hlp.Events.EventFilterData filter, 
            bool inverse, 
            SelbeLia.Hlp.ITreeItemHlp currentItem
        )
        {
            return OracleEnumerator.New(this, filter, inverse, currentItem);
        }

        public override CleanerBase CreateCleaner()
        {
            return OracleCleaner.New(this);
        }

        public override void GeneralInitializationBeforeRuntime()
        {
            // The manager is passed to InitManager before ReadProjectID runs a check through it.
            this.InitManager(_objectsManager);

            _projectID = this.ReadProjectID();

            _objectsManager.CheckForEventTablesFunctionality();
            _objectsManager.CheckTracingFunctionality();
        }

        public override void GeneralDeninitializationAfterRuntime()
        {
            // From here on, ProjectID goes back to the database on every access.
            _projectID = null;
        }

        /// <summary>
        /// Checks the project-ID routine, then looks the ID up by ProjectName; the connection is
        /// disposed on return.
        /// </summary>
        private int ReadProjectID()
        {
            using (OracleConnection connection = this.Connection)
            {
                _objectsManager.CheckGetProjectIDFunctionality();
                return OracleStoredProcedures.Instance.GetProjectID(this.ProjectName, connection);
            }
        }

        /// <summary>
        /// Each get takes a new connection from the driver; the callers in these files dispose or
        /// close it themselves.
        /// </summary>
        public OracleConnection Connection
        {
            get
            {
                bool error = false;
                bool restored = false;

                try
                {
                    OracleConnection connection = this.DbDriver.OracleConnection;
                    // Marks the state healthy; error and restored come back from the state object
                    // and drive the alarm in the finally block.
                    _connectionState.SetError(false, out error, out restored);
                    TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, true);

                    return connection;
                }
                catch (Exception)
                {
                    // The failure is recorded and the exception is rethrown to the caller.
                    _connectionState.SetError(true, out error, out restored);
                    TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, false);

                    throw;
                }
                finally
                {
                    // Runs on both paths, and only while in runtime: a reported error raises the
                    // disconnect condition, and a reported restore clears it.
                    if (base.Runtime && error)
                        AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorEventDisconnect, this.ConnectorID, _connectionErrorMessage, EventStatus.EventOn, DateTime.UtcNow);
                    if (base.Runtime && restored)
                        AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorEventDisconnect, this.ConnectorID, _connectionErrorMessage, EventStatus.EventOff, DateTime.UtcNow);
                }
            }
        }
        
        /// <summary>
        /// Returns the cached value when initialization has set it; otherwise it reads the database
        /// on every access and does not store the result.
        /// </summary>
        public int ProjectID
        {
            get
            {
                if (_projectID != null)
                    return (int)_projectID;

                return this.ReadProjectID();
            }
        }
        
        public override SelbeLia.Archive.Common.ObjectManager.DBObjectManager ObjectManager
        {
            get
            {
                return _objectsManager;
            }
        }

        private OracleDriver DbDriver
        {
            get
            {
                return (OracleDriver)_connector.Driver;
            }
        }

        /// <summary>
        /// Each Check* method delegates to the matching check on the objects manager.
        /// </summary>
        public void CheckWriteEventFunctionality(OracleConnection connection)
        {
            _objectsManager.CheckWriteEventFunctionality();
        }

        public void CheckReadEventFunctionality(OracleConnection connection)
        {
            _objectsManager.CheckReadEventFunctionality();
        }

        public void CheckForRemoveChangesByTimeFunctionality(OracleConnection connection)
        {
            _objectsManager.CheckForRemoveChangesByTimeFunctionality();
        }

        public void CheckForRemoveDataByTimeFunctionality(OracleConnection connection)
        {
            _objectsManager.CheckForRemoveDataByTimeFunctionality();
        }

        public void CheckAckEventFunctionality(OracleConnection connection)
        {
            _objectsManager.CheckAckEventFunctionality();
        }
        #endregion

        #region .  Variables .

        private OracleObjectsManager _objectsManager;
        
        /// <summary>
        /// Holds a value only between GeneralInitializationBeforeRuntime and
        /// GeneralDeninitializationAfterRuntime.
        /// </summary>
        private int? _projectID = null;

        #endregion
    }
}
