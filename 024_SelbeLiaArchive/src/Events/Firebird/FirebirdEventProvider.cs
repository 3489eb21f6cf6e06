/*
 * A Firebird-backed event archive provider: it creates the Firebird tracking, writer, enumerator
 * and cleaner, hands out connections, and caches the project ID between runtime init and deinit. A
 * Firebird objects manager, created in Init, checks that the database objects each feature needs
 * are present. The public Check methods pass through to it. Each connection attempt updates
 * connection-state tracing and, at runtime, a disconnect system condition.
 */
using System;
using System.Windows.Forms;
using AlvaVio.Library;
using SelbeLia.Archive.Common;
using SelbeLia.Archive.Common.Firebird;
using SelbeLia.Archive.Common.ObjectManager;
using SelbeLia.Archive.Events.Cleaning;
using SelbeLia.Archive.Events.Reading;
using SelbeLia.Common.Events;
using SelbeLia.DB;
using SelbeLia.DB.Drivers;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;

namespace SelbeLia.Archive.Events.Firebird
{
  public class FirebirdEventProvider : DBProviderBase
  {
    private FirebirdObjectsManager _objectsManager;
    private int? _projectID;

    #region Initialization and deinitialization

    private string ExternalConfigFilePath
    {
      get { return DBObjectManager.GetExternalConfigFilePath(Project, "DBScripts\\EventsArchive\\Firebird\\EventsFirebirdObjectsConfig.xml"); }
    }

    protected override void Init(DBConnectorHlp connector)
    {
      base.Init(connector);

      // The lambda makes the manager fetch a new connection through this provider's Connection
      // property each time it needs one, so it gets the same state tracking.
      _objectsManager = FirebirdObjectsManager.New(() => Connection, "EventsFirebirdObjectsConfig.xml", GetType(),
        ExternalConfigFilePath, true, Project.ErrorTracer);
    }

    protected override ProviderTrackingBase CreateTracking(int currentCompID)
    {
      return FirebirdTracking.New(this, currentCompID);
    }

    protected override EventWriterBase CreateWriter(int currentCompID)
    {
      return FirebirdWriter.New(this, currentCompID);
    }

    public override OneSourceEnumeratorBase CreateOneSourceEnumerator(EventFilterData filter, bool inverse, ITreeItemHlp currentItem)
    {
      return FirebirdEnumerator.New(this, filter, inverse, currentItem);
    }

    public override CleanerBase CreateCleaner()
    {
      return FirebirdCleaner.New(this);
    }

    /// <summary>
    /// Order matters: the manager is initialized before the project ID is read, and reading the ID
    /// runs its own object check before the table and tracing checks.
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
      // Once cleared, each ProjectID read queries the database again until the next runtime
      // initialization.
      _projectID = null;
    }

    #endregion

    #region Properties

    public FirebirdConnection Connection
    {
      get
      {
        bool connectionOpened = false;
        bool errorTraced = false;

        try
        {
          FirebirdConnection connection = DbDriver.CreatePersistConnection();
          // SetError fills the two flags that the finally block reads. When connectionOpened is
          // set, the disconnect condition is switched off; when errorTraced is set, it is switched
          // on. Both happen only while Runtime is true.
          _connectionState.SetError(false, out connectionOpened, out errorTraced);

          TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, true);

          return connection;
        }
        catch (Exception)
        {
          _connectionState.SetError(true, out connectionOpened, out errorTraced);

          TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, false);

          // The rethrow keeps the original exception, and the finally block still raises the alarm
          // on the way out.
          throw;
        }
        finally
        {
          if (Runtime && connectionOpened)
            AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorEventDisconnect, ConnectorID, _connectionErrorMessage, EventStatus.EventOff, DateTime.UtcNow);

          if (Runtime && errorTraced)
            AlarmManager.OnSystemConditionTimed(ESysConditions.scDBConnectorEventDisconnect, ConnectorID, _connectionErrorMessage, EventStatus.EventOn, DateTime.UtcNow);
        }
      }
    }

    /// <summary>
    /// Without a cached value, each read opens a connection and runs the project-ID procedure, for
    /// example when a command is built before GeneralInitializationBeforeRuntime.
    /// </summary>
    public int ProjectID
    {
      get
      {
        if (_projectID.HasValue)
          return _projectID.Value;

        return ReadProjectID();
      }
    }

    public override DBObjectManager ObjectManager
    {
      get { return _objectsManager; }
    }

    private FirebirdDriver DbDriver
    {
      get { return (FirebirdDriver) _connector.Driver; }
    }

    #endregion

    #region CheckCommands

    public void CheckWriteEventFunctionality(FirebirdConnection connection)
    {
      _objectsManager.CheckWriteEventFunctionality();
    }

    public void CheckReadEventFunctionality(FirebirdConnection connection)
    {
      _objectsManager.CheckReadEventFunctionality();
    }

    public void CheckForRemoveChangesByTimeFunctionality(FirebirdConnection connection)
    {
      _objectsManager.CheckForRemoveChangesByTimeFunctionality();
    }

    public void CheckForRemoveDataByTimeFunctionality(FirebirdConnection connection)
    {
      _objectsManager.CheckForRemoveDataByTimeFunctionality();
    }

    public void CheckAckEventFunctionality(FirebirdConnection connection)
    {
      _objectsManager.CheckAckEventFunctionality();
    }

    /// <summary>
    /// Opens its own connection, checks the project-ID objects, then looks up the ID by
    /// ProjectName.
    /// </summary>
    private int ReadProjectID()
    {
      using (FirebirdConnection connection = Connection)
      {
        _objectsManager.CheckGetProjectIDFunctionality();
        return FirebirdStoredProcedures.Instance.GetProjectID(ProjectName, connection);
      }
    }
    #endregion
  }
}
