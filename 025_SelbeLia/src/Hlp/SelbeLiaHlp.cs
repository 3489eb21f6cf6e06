/*
 * Wraps the host application COM object. InitInstance makes one shared instance, while Connect
 * builds a separate one that waits until the host reports an initialized program mode. Project
 * open, create and close calls are passed to the host, with failures logged and rethrown. The
 * host's notification methods first call the matching project helper and, where present, the
 * runtime manager, then raise the public event with this object as sender. It also resolves
 * services by name across the runtime manager, the runtime project and its own container, and
 * shows progress and message dialogs.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using AlvaVio.Library.Interop.Win32;
using SelbeLia.Common;
using SelbeLia.Controls;
using SelbeLia.Hlp.ProjectContent;
using SelbeLia.Interfaces;
using SelbeLia.RT;
using SelbeLia.Services;
using SelbeLia.Services.ObjectFactory;
using SelbeLiaLib;

namespace SelbeLia.Hlp;

public class SelbeLiaHlp
{
    private string _serialValue;
    public string AssemblyVersionName;
    public string VersionName;
    private const int DefaultTimeout = 3;
    /// <summary>
    /// Used only as a named system mutex to test whether some other handle already exists;
    /// IsScadaWork never keeps it open.
    /// </summary>
    private const string ScadaMutexName = "{940F1354-AEBB-4aa1-A5B2-9873200EE768}";

    private static SelbeLiaHlp _instance;
    private readonly IApplication _application;
    private ThreadHolder _threadHolder;
    /// <summary>
    /// Null until the host reports a mode other than pmNotInitialized; after that the cached value
    /// is returned without asking again.
    /// </summary>
    private EProgramMode? _programmMode;

    public string SerialId
    {
        get
        {
            // With no usable stored serial (null, "0" or empty), each read creates a new MainTimer
            // COM object and returns its serial without storing it. A serial that has been set is
            // returned as is.
            if (_serialValue == null || _serialValue.Equals("0") || _serialValue.Equals(string.Empty))
            {
                var t = Type.GetTypeFromCLSID(ClassIDs.MainTimer, true);
                var obj = (IMainTimer)Activator.CreateInstance(t);
                return obj.SerialId;
            }
            return _serialValue;
        }
        set => _serialValue = value;
    }
    /// <summary>
    /// OnEnd disposes this container. AddService registers objects here keyed by their concrete
    /// type.
    /// </summary>
    public readonly IServiceContainer Services = new DefaultServiceContainer();

    /// <summary>
    ///     Режим работы прграммы.
    ///     Для веб-страниц и при старте SCADA возвращает - eumDesign.
    /// </summary>
    private EUserMode _userMode = EUserMode.umDesign;

    /// <summary>
    /// Private: instances come only from InitInstance or Connect.
    /// </summary>
    private SelbeLiaHlp(IApplication application)
    {
        _application = application;
    }

    /// <summary>
    /// Null until InitInstance runs; Connect returns its object without storing it here.
    /// </summary>
    public static SelbeLiaHlp Instance => _instance;
    
    public static bool HasInstance => _instance != null;

    public static string ExecutablePath => System.Windows.Forms.Application.ExecutablePath;

    public IApplication IApplication => _application;

    public ThreadHolder ThreadHolder => _threadHolder;

    public static bool IsScadaWork
    {
        get
        {
            bool createdNew;

            // createdNew is false when a mutex with this name already exists, meaning some handle
            // to it is open, possibly one held in this process. The handle made here is released
            // at once.
            using (new Mutex(false, ScadaMutexName, out createdNew))
            {
                return !createdNew;
            }
        }
    }

    public IProjectHlp CurrentProject
    {
        get
        {
            // A running runtime manager's project takes priority. Otherwise the host's current
            // project is wrapped, and having none throws; the setter always throws.
            var rtProject = RTManager.DirectInstance?.Project;
            if (rtProject != null) return rtProject;
            object project = _application.CurrentProject;
            if (project == null)
                throw new Exception("Нет текущего проекта");
            return IProjectHlp.FromIProject((IProject)project);
        }
        set => throw new Exception("Not implemented");
    }

    public bool HasCurrentProject => (object)_application.CurrentProject != null;

    public ArrayList Projects
    {
        get
        {
            var pList = new ArrayList();
            // Builds a new list on each read, wrapping every host project enumerated through
            // _NewEnum.
            foreach (IProject project in COM.EnumVar2Array(((IProjects)(object)_application.Projects)._NewEnum))
            {
                pList.Add(IProjectHlp.FromIProject(project));
            }
            return pList;
        }
    }

    public EProgramMode ProgrammMode
    {
        get
        {
            // pmNotInitialized is returned but not cached, so later reads query the host again
            // until a real mode arrives.
            if (_programmMode == null)
            {
                _application.get_ProgramMode(out var mode, out _);
                if (mode == EProgramMode.pmNotInitialized)
                    return mode;
                _programmMode = mode;
            }
            return _programmMode.Value;
        }
    }

    public bool ProgrammModeIsOK
    {
        get
        {
            // Always queries the host, unlike ProgrammMode, so Connect's polling loop sees each
            // change.
            _application.get_ProgramMode(out var mode, out _);
            return mode != EProgramMode.pmNotInitialized;
        }
    }

    /// <summary>
    /// Проверка на ограничение, для проверки возможности работы с компьютерами/каналами
    /// </summary>
    public bool RestrictionNoComputers => ProgrammMode != EProgramMode.pmSelbeLia;

    public EUserMode UserMode => _userMode;
    public bool DesignMode => UserMode == EUserMode.umDesign;

    /// <summary>
    /// RuntimeStarted includes eumRunFull but not imitation or prepare. InRuntimeOrPrepareMode
    /// below includes umImitation and umPrepareRuntime but not eumRunFull.
    /// </summary>
    public bool RuntimeStarted => UserMode == EUserMode.eumRunFull || UserMode == EUserMode.umRuntime || UserMode == EUserMode.eumHide;
    
    public bool InRuntimeOrPrepareMode => UserMode == EUserMode.umImitation || UserMode == EUserMode.umPrepareRuntime || UserMode == EUserMode.umRuntime || UserMode == EUserMode.eumHide;

    /// <summary>
    /// Goes through RTManager.Instance, not the null-checked DirectInstance that CurrentProject
    /// uses.
    /// </summary>
    public IProjectHlp RTProject => RTManager.Instance.Project;

    public IntPtr MainWindowHandle => new IntPtr((long)IApplication.MainWindowHandle);

    public IWin32Window MainWindow => AlvaVio.Library.Gui.Win32Window.FromInt32(MainWindowHandle);

    public EStartupType StartupType => _application.StartupType;
    public bool IsRuntimeByShortcut => _application.IsRuntimeByShortcut;
    public int StartedProcessId => _application.StartedProcessId;
    public bool IsForcedToCloseDocs
    {
        get => _application.IsForcedToCloseDocs;
        set => _application.IsForcedToCloseDocs = value;
    }
    
    /// <summary>
    /// Replaces any previous shared instance and creates its ThreadHolder immediately; objects made
    /// by Connect get no ThreadHolder.
    /// </summary>
    public static SelbeLiaHlp InitInstance(IApplication application)
    {
        _instance = new SelbeLiaHlp(application);
        _instance.InitializeThreadHolder();
        return _instance;
    }

    public void InitializeThreadHolder()
    {
        _threadHolder = new ThreadHolder();
        _threadHolder.InitializeByThread();
    }

    public static SelbeLiaHlp Connect()
    {
        // TimeSpan(0, 3, 0) is three minutes.
        return Connect(new TimeSpan(0, DefaultTimeout, 0));
    }

    public static SelbeLiaHlp Connect(TimeSpan timeout)
    {
        // Polls once a second, so the default three minutes allow about 180 checks before the
        // exception. The object is not stored in Instance.
        var h = new SelbeLiaHlp(new ApplicationClass());

        var d = DateTime.UtcNow;
        while (!h.ProgrammModeIsOK)
        {
            if (DateTime.UtcNow - d > timeout)
            {
                throw new Exception("Не могу подключиться к SelbeLia.");
            }
            Thread.Sleep(1000);
        }
        return h;
    }
    
    public void ToRuntimeShowDialog()
    {
        // Passes an empty user and password; ToRuntime passes the given credentials with the same
        // first flag.
        _application.StartRuntime(true, string.Empty, string.Empty);
    }

    public void ToRuntime(string user, string password)
    {
        _application.StartRuntime(true, user, password);
    }

    public void ToDesign()
    {
        _application.StopRuntime();
    }

    public void ToDesign(EApplicationOpFlags flags, string reason = null)
    {
        // A null or empty reason is replaced by the fixed text below.
        _application.StopRuntimeEx(flags, !string.IsNullOrEmpty(reason) ? reason : ".Программный выход");
    }

    public void ExitScada()
    {
        _application.ExitScada();
    }

    public IProjectHlp GetProject(IProject project)
    {
        return IProjectHlp.FromIProject(project);
    }

    public IProjectHlp CreateProjectFromFile(string fullName)
    {
        try
        {
            IApplication.CreateProject(EProjectLocation.plFileLocation, fullName, string.Empty, string.Empty, string.Empty);
            // The result of CreateProject is read back through CurrentProject, whereas the Temp
            // variants wrap the object their call returns.
            return IProjectHlp.FromIProject((IProject)(object)IApplication.CurrentProject);
        }
        catch (Exception ex)
        {
            TimedTrace.WriteException(false, ex, fullName);
            // throw; keeps the original stack trace after the failure and file name are logged.
            throw;
        }
    }

    public IProjectHlp CreateProjectTempFromFile(string fullName)
    {
        try
        {
            object projectIface = IApplication.CreateProjectTemp(EProjectLocation.plFileLocation, fullName, string.Empty, string.Empty, string.Empty);
            return IProjectHlp.FromIProject((IProject)projectIface);
        }
        catch (Exception ex)
        {
            TimedTrace.WriteException(false, ex, fullName);
            throw;
        }
    }

    public IProjectHlp OpenProjectFromFile(string fullName)
    {
        return OpenProjectFromFile(fullName, false);
    }

    public IProjectHlp OpenProjectFromFile(string fullName, bool toRuntime)
    {
        try
        {
            _application.OpenProject(EProjectLocation.plFileLocation, fullName, string.Empty, toRuntime, string.Empty, string.Empty, false);
            return IProjectHlp.FromIProject((IProject)(object)_application.CurrentProject);
        }
        catch (Exception ex)
        {
            TimedTrace.WriteException(false, ex, fullName, toRuntime);
            throw;
        }
    }

    public IProjectHlp OpenProjectTempFromFile(string fullName)
    {
        try
        {
            object projectIface = _application.OpenProjectTemp(EProjectLocation.plFileLocation, fullName, string.Empty, false, string.Empty, string.Empty, false);
            return IProjectHlp.FromIProject((IProject)projectIface);
        }
        catch (Exception ex)
        {
            TimedTrace.WriteException(false, ex, fullName);
            throw;
        }
    }

    public void CloseProject(IProjectHlp project)
    {
        // The name is read before the try so the log has it if closing fails; the host closes the
        // project by name, not by object.
        var projectName = project.Name;
        try
        {
            IApplication.CloseProject(projectName);
        }
        catch (Exception ex)
        {
            TimedTrace.WriteException(false, ex, projectName);
            throw;
        }
    }

    public void CloseProjectTemp(IProjectHlp project)
    {
        var projectName = project.Name;
        try
        {
            IApplication.CloseProjectTemp(projectName);
        }
        catch (Exception ex)
        {
            TimedTrace.WriteException(false, ex, projectName);
            throw;
        }
    }

    #region Events

    public event EventHandler SelbeLiaInit;

    public event EventHandler SelbeLiaDone;

    public event ScadaProjectHandler InitProject;

    public event ScadaProjectHandler AfterOpenProject;

    public event ScadaProjectHandler BeforeSaveProject;

    public event ScadaProjectHandler AfterSaveProject;

    public event ScadaProjectHandler BeforeCloseProject;

    public event ScadaDocumentHandler BeforeSaveDocument;

    public event ScadaDocumentHandler AfterSaveDocument;

    public event PrepareRuntimeHandler PrepareRuntime;

    public event RollbackRuntimeHandler RollbackRuntime;

    private void FireEvent(MulticastDelegate eventToFire, bool throwException)
    {
        FireEvent(eventToFire, throwException, EventArgs.Empty);
    }

    private void FireEvent(MulticastDelegate eventToFire, bool throwException, params object[] args)
    {
        try
        {
            // This object is prepended as sender so the argument list matches the delegates below,
            // whose first parameter is SelbeLiaHlp.
            var newArgs = new object[args.Length + 1];
            newArgs[0] = this;
            Array.Copy(args, 0, newArgs, 1, args.Length);
            FireEventHlp.FireEventWithArgs(throwException, eventToFire, newArgs);
        }
        catch (Exception ex)
        {
            // Throws the inner exception when there is one, so a handler's own exception reaches
            // the caller instead of its wrapper.
            throw ex.InnerException ?? ex;
        }
    }

    public delegate void ScadaProjectHandler(SelbeLiaHlp sender, IProjectHlp project);

    public delegate void ScadaDocumentHandler(SelbeLiaHlp sender, IAttributeHlp attribute);

    public delegate void PrepareRuntimeHandler(SelbeLiaHlp sender, IProjectHlp project, EPrepareRuntimeState state);
    
    public delegate void RollbackRuntimeHandler(SelbeLiaHlp sender, IProjectHlp project, ERollbackRuntimeState state);

    public void OnStart()
    {
        // Passes false for throwException; InitProject, PrepareRuntime and RollbackRuntime are the
        // only events raised with true.
        FireEvent(SelbeLiaInit, false);
    }
    
    public void OnEnd()
    {
        // SelbeLiaDone subscribers run before the service container is disposed; errors from
        // disposal are ignored.
        FireEvent(SelbeLiaDone, false);
        try
        {
            ((IDisposable)Services).Dispose();
        }
        catch
        {
        }
    }

    public void FireInitProject(IProjectHlp projectHlp)
    {
        FireEvent(InitProject, true, projectHlp);
    }

    public void OnAfterOpenProject(object project)
    {
        var projectHlp = GetProject((IProject)project);
        // The project's Config\Dll folder is added to the assembly paths before the project helper
        // and subscribers run. The object factory scans it only after the event, and
        // OnBeforeCloseProject removes the same path.
        var dllPath = Path.Combine(projectHlp.Path, @"Config\Dll");
        ApplicationHlp.AddAssemblyPath(dllPath);
        projectHlp.OnAfterOpenProject();
        FireEvent(AfterOpenProject, false, projectHlp);
        // ObjectFactoryService must already be registered in Services, since the result is used
        // directly for the scan.
        var myFactory = (ObjectFactoryService)Services.GetService(typeof(ObjectFactoryService));
        myFactory.ScanDirectory(new[] { dllPath });
    }

    public void OnBeforeSaveProject(object project)
    {
        var projectHlp = GetProject((IProject)project);
        projectHlp.OnBeforeSaveProject();
        FireEvent(BeforeSaveProject, false, projectHlp);
    }

    public void OnAfterSaveProject(object project)
    {
        var projectHlp = GetProject((IProject)project);
        projectHlp.OnAfterSaveProject();
        FireEvent(AfterSaveProject, false, projectHlp);
    }

    public void OnBeforeCloseProject(object project)
    {
        var projectHlp = GetProject((IProject)project);
        projectHlp.OnBeforeCloseProject();
        var dllPath = Path.Combine(projectHlp.Path, @"Config\Dll");
        ApplicationHlp.RemoveAssemblyPath(dllPath);
        FireEvent(BeforeCloseProject, false, projectHlp);
    }

    public void OnBeforeSaveDocument(object attribute)
    {
        var attributeHlp = IAttributeHlp.New((IAttribute)attribute);
        // The document's own project is notified before the event subscribers.
        attributeHlp.TreeItem.Project.OnBeforeSaveDocument(attributeHlp);
        FireEvent(BeforeSaveDocument, false, attributeHlp);
    }

    public void OnAfterSaveDocument(object attribute)
    {
        var attributeHlp = IAttributeHlp.New((IAttribute)attribute);
        attributeHlp.TreeItem.Project.OnAfterSaveDocument(attributeHlp);
        FireEvent(AfterSaveDocument, false, attributeHlp);
    }

    public void OnPrepareRuntime(object project, EPrepareRuntimeState state)
    {
        // User mode is taken from the host first, so the project, the runtime manager and
        // subscribers already see the new mode through UserMode.
        _userMode = _application.UserMode;
        var projectHlp = GetProject((IProject)project);

        projectHlp.OnPrepareRuntime(state);
        // RTManager.Instance is called here without the HasInstance check that OnRollbackRuntime
        // makes.
        RTManager.Instance.OnPrepareRuntime(state);
        
        FireEvent(PrepareRuntime, true, projectHlp, state);
    }

    public void OnRollbackRuntime(object project, ERollbackRuntimeState state)
    {
        _userMode = _application.UserMode;
        var projectHlp = GetProject((IProject)project);

        projectHlp.OnRollbackRuntime(state);

        if (RTManager.HasInstance)
            RTManager.Instance.OnRollbackRuntime(state);
       
        FireEvent(RollbackRuntime, true, projectHlp, state);
    }
    #endregion Events

    #region Services

    public T GetService<T>()
    {
        // A type that was never registered gives null for a reference type; lookup is by exact
        // type key.
        T service = (T)Services.GetService(typeof(T));
        return service;
    }

    public void AddService(object service)
    {
        if (service == null)
            throw new ArgumentNullException();
        // The key is the object's concrete type, so GetService<T> finds it only when T is that
        // same type.
        Services.AddService(service.GetType(), service);
    }

    public object FindService(string bstrService)
    {
        // The name is tried first as a .NET type name, then as an object factory id. The type is
        // then looked up in the runtime manager, the runtime project's services and finally this
        // object's container, and the last step may return null.
        var type = Type.GetType(bstrService, false);
        if (type == null)
        {
            type = ObjectFactoryService.GetTypeById(bstrService);
        }
        if (type == null) throw new Exception("Не могу найти тип службы: " + bstrService);
        if (RTManager.HasInstance)
        {
            var result = RTManager.Instance.GetService(type);
            if (result != null) return result;
            result = RTManager.Instance.Project.Services.GetService(type);
            if (result != null) return result;
        }
        return Services.GetService(type);
    }

    #endregion Services

    #region ISelbeLiaWebHlp cross-realization

    public string ProcessRequest(string bstrService, string bstrRequest)
    {
        try
        {
            var service = FindService(bstrService);
            if (service == null)
                throw new Exception("Сервис " + bstrService + " не найден");
            if (service is not IRequestProcessor requestService)
                throw new Exception(bstrService + " не реализует IRequestProcessor");
            // The request is passed with null as the first argument; any failure is logged and
            // rethrown.
            return requestService.Process(null, bstrRequest);
        }
        catch (Exception ex)
        {
            TimedTrace.WriteException(false, ex);
            throw;
        }
    }
    #endregion ISelbeLiaWebHlp cross-realization

    #region Long Operations

    public void StartLongOperation(string name, int totalTickCount)
    {
        // Starting passes 0 as the last argument, while StopLongOperation passes 1 with an empty
        // name and zero ticks.
        _application.MakeLongOperation(name, (uint)totalTickCount, 0);
    }

    public void StopLongOperation()
    {
        _application.MakeLongOperation(string.Empty, 0, 1);
    }

    public void LongOperationTick(int tickCount)
    {
        _application.LongOperationTick(tickCount);
    }

    public void LongOperationTick(string info)
    {
        _application.LongOperationInfo(info);
    }

    public void LongOperationTick(string info, int tickCount)
    {
        _application.LongOperationInfoTick(info, tickCount);
    }

    public void DispatchMessages(uint timeout = 10000)
    {
        _application.DispatchMessages(timeout);
    }

    #endregion

    public void ShowDialogAndWriteLog(string message)
    {
        TimedTrace.WriteTimed(message);
        MessageBoxHlp.ShowDialog(MainWindow, message, MessageBoxIcon.Warning);
    }

    public void ShowDialog(string message)
    {
        MessageBoxHlp.ShowDialog(MainWindow, message, MessageBoxIcon.Warning);
    }
    public void ShowInfoDialog(string message)
    {
        MessageBoxHlp.ShowDialog(MainWindow, message, MessageBoxIcon.Information);
    }

    public bool AskUser(string message)
    {
        return MessageBoxHlp.AskUser(MainWindow, message);
    }

    public DialogResult AskUser(string message, MessageBoxButtons buttons)
    {
        return MessageBoxHlp.AskUser(MainWindow, message, buttons);
    }

    public void ShowMessage(bool isDialog, string message, string description)
    {
        if (isDialog)
            new MessageDlg(message, description).ShowDialog();
        else
            new MessageDlg(message, description).Show();
    }

    public void SetForegroundWindow()
    {
        // Uses the host's raw handle value rather than the IntPtr from MainWindowHandle.
        User32.SetForegroundWindow(_application.MainWindowHandle);
    }

    public void DispatchDDEMessages()
    {
        _application.DispatchDDEMessages();
    }

    /// <summary>
    /// Построить инфо о ПО
    /// </summary>
    public static ProjectContentInfo GetProgramContentInfo(bool includeClientFiles, bool saveCache)
    {
        var x = new ProjectContentInfo(includeClientFiles);
        // The cache is written only when saveCache is true; the info is built either way.
        if(saveCache)
            x.SaveProgramCache();
        return x;
    }
}
