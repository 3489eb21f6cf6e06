/*
 * Test helpers that set up the framework's global services once, create or open projects in a
 * store, add controllers and structured-text programs to them, and prepare emulator sessions for
 * running a controller. InitTests must run before the other helpers because it initializes
 * SystemServices, TypesManager, the application name and the store folders. EndTests disposes the
 * services and clears the init flag, so the next InitTests repeats the whole setup.
 * CreateNewSession numbers sessions through a shared counter, which gives each session its own
 * working folder and, unless the fixed default port is enabled, its own UDP port. Where WPF is
 * present and no UI service is registered, a silent UI service is added: it answers dialogs with
 * fixed values and turns shown errors into exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Controllers;
using Controllers.ControllerTypes;
using Controllers.Configuration;
using Controllers.RT.Emulator;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item.ItemsManagement;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.SelbeLia.Common;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Library;
using SelbeLia.Common.Logging;
using SelbeLia.Controllers;
using SelbeLia.Controllers.Adapters;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services;

namespace AlvaVio.Framework.TestBase
{
    public class TestUtils
    {
        public static TimeSpan Timeout = TimeSpan.FromSeconds(120.0d);
        /// <summary>
        /// Base of the UDP port range for emulator sessions; CreateNewSession adds VersionIndex *
        /// 200 plus the session number to it.
        /// </summary>
        public const int UDPFirstDynamicPortForTests = 31000;

        /// <summary>
        /// Guards InitTests so that its setup runs once, until EndTests resets the flag.
        /// </summary>
        private static bool _inited;
        /// <summary>
        /// Incremented atomically in CreateNewSession and never reset, even by EndTests, so folder
        /// and port numbers keep growing across init cycles in one process.
        /// </summary>
        private static int _sessionNumber;

        /// <summary>
        /// Creates a new Firebird store instance on every call, so each caller gets its own
        /// StoreService.
        /// </summary>
        public static StoreService GetStoreService()
        {
            return CommonStores.FirebirdStore.CreateInstance().GetService<StoreService>();
        }

        /// <summary>
        /// Shortcut that uses the Firebird store and the general project template.
        /// </summary>
        public static ProjectInstance CreateProject(string path, string name)
        {
            return CreateProject(CommonStores.FirebirdStore, path, name);
        }

        public static ProjectInstance CreateProject(StoreType store, string path, string name)
        {
            return CreateProject(store, SelbeLiaTypes.GeneralProjectTemplate, path, name);
        }

        /// <summary>
        /// The location has to be set from path and name before CreateProject, which creates the
        /// project at that location from the template.
        /// </summary>
        public static ProjectInstance CreateProject(StoreType store, ProjectTemplateType projectTemplate, string path, string name)
        {
            var res = store.CreateInstance().GetService<StoreService>();

            res.SetLocationByProjectName(path, name);

            return res.CreateProject(projectTemplate);
        }

        /// <summary>
        /// Same steps as the template overload, but the project is created from a project type.
        /// </summary>
        public static ProjectInstance CreateProject(StoreType store, ProjectType projectType, string path, string name)
        {
            var res = store.CreateInstance().GetService<StoreService>();

            res.SetLocationByProjectName(path, name);

            return res.CreateProject(projectType);
        }

        /// <summary>
        /// Inserts the controller under the root child whose ref name is "SystemRoot". Its subtype
        /// is set to "WIN32", the same subtype folder that holds the emulator executable used by
        /// CreateNewSession.
        /// </summary>
        public static ItemInstance CreateController(ProjectInstance project)
        {
            var ctrlInst = project.RootItem.FindChildByRefName("SystemRoot").ManagementService.InsertChild(SelbeLiaTypes.Controller);

            ctrlInst.SetProperty(CommonProperties.SubTypeName, "WIN32");

            return ctrlInst;
        }

        /// <summary>
        /// A controller holds its "Programs" child directly; any other item gets "Programs" under a
        /// "Resources" child.
        /// </summary>
        public static ItemInstance GetOrCreateProgramsItem(ItemInstance objectItem)
        {
            if (objectItem.ItemType.Is(SelbeLiaTypes.Controller))
                return objectItem.ManagementService.GetOrInsertChild("Programs", true);

            return objectItem.ManagementService.GetOrInsertChild("Resources", true).
                ManagementService.GetOrInsertChild("Programs", true);
        }

        /// <summary>
        /// headerAndText must have at least two elements: [0] is the header and [1] is the
        /// algorithm text, which is also written to the designer text property. The project
        /// argument is not read.
        /// </summary>
        public static ItemInstance CreateProgram(ProjectInstance project, ItemInstance ctrlInst, string[] headerAndText)
        {
            var prgInst = GetOrCreateProgramsItem(ctrlInst).GetService<ItemsManagementService>().
                InsertChild(SchemeTypes.ProgramST);

            var typeService = prgInst.GetService<POUTypeService>();

            typeService.AlgoritmInstance.SetProperty("Designer.Font.Text", headerAndText[1]);

            typeService.AlgoritmInstance.SetProperty("SelbeLia.Program.AlgoritmST", headerAndText[1]);

            typeService.AlgoritmInstance.SetProperty("SelbeLia.Program.HeaderST", headerAndText[0]);

            //в дизайнере запускается индексатор, который строит таблицу преобразования для ошибок.
            //если таблица не построена, то ошибки не будут привязаны к тексту.
            //поэтому, чтобы ошибки записались в ProjectConfiguration.AlgorithmObjects,
            //нужно обязательно запустить индексацию.
            prgInst.GetService<BaseCachedFormService>().ExecuteCommand("STToTree", false);

            return prgInst;
        }

        /// <summary>
        /// Resolves the project folder as TestProjects next to the executing assembly. The Location
        /// must be set before OpenProject is called.
        /// </summary>
        public static ProjectInstance OpenTestProject(string projectName)
        {
            var appFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

            var storageService = GetStoreService();

            storageService.Location = Path.Combine(appFolder + @"\TestProjects", projectName);

            return storageService.OpenProject(null);
        }

        /// <summary>
        /// Returns quietly when there are no messages. Otherwise it throws with every message
        /// listed, warnings included; with ignoreWarnings it throws only if at least one message
        /// has type Error.
        /// </summary>
        public static void PrintControllerErrors(ControllerConfiguration configuration, bool ignoreWarnings = false)
        {
            if (configuration.Errors.Count > 0)
            {
                var errorString = configuration.Errors.GetArrayString();

                string message = $"Ошибка запуска {configuration.ProjectInstance.Name}:{configuration.ControllerName} : \n\t{errorString}";

                if (!ignoreWarnings || configuration.Errors.Any(c => c.Type == MessageType.Error))
                    throw new InvalidOperationException(message);
            }
        }

        /// <summary>
        /// The resource name is looked up relative to the namespace of the given type, and the
        /// whole stream is returned as text.
        /// </summary>
        public static string GetResource(Type type, string name)
        {
            using (var reader = new StreamReader(Assembly.GetAssembly(type).GetManifestResourceStream(type, name)))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Example: for version 1.3.5 without "FULL" in the informational version, (3-1)*20*1+5 =
        /// 45; with "FULL" it becomes (3-1)*20*2+5 = 85. Doubling the step keeps the indexes of the
        /// two build kinds apart.
        /// </summary>
        public static int VersionIndex
        {
            get
            {
                var current = Assembly.GetExecutingAssembly();
                var ver = current.GetName().Version;
                var verInfo = (AssemblyInformationalVersionAttribute)current.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), true).FirstOrDefault();
                var type = (verInfo?.InformationalVersion.ToUpper().Contains("FULL")??false) ? 2 : 1;

                return (ver.Minor - 1) * 20 * type + ver.Build;
            }
        }

        /// <summary>
        /// The default config paths "" and "MasterPLC" are handed to TypesManager.InitInstance.
        /// </summary>
        public static void InitTests(string[] configPaths = null)
        {
            if (configPaths == null)
            {
                configPaths = new string[2] { "", "MasterPLC" };
            }

            // Only the first call since start or the last EndTests takes effect, so configPaths
            // passed in later calls are ignored.
            if (_inited)
                return;
            _inited = true;
            // These global switches are set before the types load. Turning the fixed default port
            // off makes CreateNewSession compute dynamic ports instead of 30550.
            SystemServices.Init();
            ControllerConfiguration.IncludeHMI = true;
            LoggingService.EnableRTLog = true;
            LoggingService.Debug = true;
            DebugControllerInstance.EnableLocalFixedDefaultPort = false;
            WindowsControllerInstance.DefaultShowTerminalWindowMode = ShowTerminalWindowMode.MinInactive;

            var current = Assembly.GetExecutingAssembly();
            var assemblyVer = current.GetName().Version.ToString();
            var verInfo = (AssemblyInformationalVersionAttribute)current.GetCustomAttributes(typeof(AssemblyInformationalVersionAttribute), true).FirstOrDefault();
            var infoStr = (verInfo?.InformationalVersion.ToUpper().Contains("FULL") ?? false) ? "f" : "";
            var lastPoint = assemblyVer.LastIndexOf('.');

            ApplicationHlp.ApplicationName = "mplc_" + assemblyVer.Remove(lastPoint).Replace('.', '_') + infoStr;
            ApplicationHlp.Initialize(PathUtils.GetAssemblyDirectory(typeof(Utils)));

            TypesManager.InitInstance(configPaths);
            // A UI service that is already registered is kept. The silent stub is added only when
            // none exists, and only where WPF is present (not under Mono): without it the tests run
            // as the program does without an interface, with no UI service.
            if (SystemServices.Instance.GetService(typeof(IUIService)) == null && Type.GetType(WpfWindowType) != null)
            {
                AddUIServiceForTests();
            }

            // Any message from TimedTrace becomes an exception, so a test fails instead of showing
            // it.
            TimedTrace.ShowMessageDelegate =
                s =>
                {
                    throw new InvalidOperationException(s); 
                };

            // Switches logging to runtime mode only once, writing to runtime_log.xml in the
            // working folder.
            if (!LogManager.InRuntime)
            {
                LogManager.ToRuntime(true, Path.Combine(ApplicationHlp.WorkingFolder, "runtime_log.xml"), null);
            }

            // Both store folders are a "MasterPLC" subfolder, one under the program projects path
            // and one under the My Documents projects path.
            StoreProj.CommonAppFolder = TypesManager.ResolvePath(EnvironmentHelper.GetProjectsPath(EnvironmentStorages.Program, "") + @"\MasterPLC");

            StoreProj.DefaultFolder = TypesManager.ResolvePath(EnvironmentHelper.GetProjectsPath(EnvironmentStorages.MyDocuments, "") + @"\MasterPLC");
        }

        /// <summary>
        /// Type.GetType returns null for this assembly-qualified name when PresentationFramework
        /// can't be loaded, and that null is the WPF check in InitTests.
        /// </summary>
        private const string WpfWindowType = "System.Windows.Window, PresentationFramework, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

        // A method of its own: Mono compiles a whole method at its first call, and UIServiceForTests can't load there.
        private static void AddUIServiceForTests()
        {
            SystemServices.Instance.AddService(typeof(IUIService), new UIServiceForTests(null));
        }

        /// <summary>
        /// Disposes the global services and clears the flag, so the next InitTests runs the full
        /// setup again.
        /// </summary>
        public static void EndTests()
        {
            SystemServices.DisposeInstance();
            _inited = false;
        }

        /// <summary>
        /// With run false it returns null without touching any services; otherwise
        /// SystemServices.Init is called again for every session.
        /// </summary>
        public static EmulatorSession CreateNewSession(bool run = true)
        {
            if (!run)
                    return null;
            SystemServices.Init();

            var curNumber = Interlocked.Add(ref _sessionNumber, 1);

            // Each session gets its own folder, "Debug_N", under the application working folder,
            // and the emulator writes plc_log.txt there.
            string workingFolder = Path.Combine(ApplicationHlp.WorkingFolder, "Debug_" + curNumber);

            Directory.CreateDirectory(workingFolder);

            string executingDir = PathUtils.GetAssemblyDirectory(typeof(TestUtils));
            var pathToExe = Path.Combine(executingDir, "Config\\MasterPLC\\WIN32\\IWIN32.EXE");
            var logFile = Path.Combine(workingFolder, "plc_log.txt");

            // Example: VersionIndex 45 and session 3 give 31000 + 45*200 + 3 = 40003. Any
            // VersionIndex below 5 keeps the port under the fixed 30550 plus the session offsets.
            return new EmulatorSession
            {
                PathToExe = pathToExe,
                WorkingDirectory = workingFolder,
                UDPRemotePort = DebugControllerInstance.EnableLocalFixedDefaultPort ? 30550 : UDPFirstDynamicPortForTests + VersionIndex * 200 + curNumber,
                ShowTerminalWindowMode = WindowsControllerInstance.DefaultShowTerminalWindowMode,
                LogFileName = logFile,
                AutostartHMI = false
            };
        }
    }

    /// <summary>
    /// Mutable integer holder that also exposes its value as a decimal string.
    /// </summary>
    public class DebugValue
    {
        int _value;

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string ValueStr
        {
            get { return _value.ToString(); }
        }
    }

    /// <summary>
    /// Built with a null dispatcher and EnableUI off. The invoke methods drop their actions without
    /// running them, the dialog and window methods return null, and ShowError throws.
    /// </summary>
    class UIServiceForTests : UIService
    {
        public UIServiceForTests(Dispatcher currentDispatcher) : base(currentDispatcher)
        {
            EnableUI = false;
        }

        /// <summary>
        /// The action is discarded, not queued, so code that relies on it running later never sees
        /// it run.
        /// </summary>
        public override void LazyInvoke(Action action)
        {
        }

        public override void LazyInvoke(Action action, double interval, bool stopbefore = false)
        {
        }

        /// <summary>
        /// Null stands for no button chosen; callers get no dialog answer.
        /// </summary>
        public override string ShowDialog(string message, string[] buttons, string[] checkboxItems=null, List<bool> selectedIndexes=null, TextAlignment textAlign=TextAlignment.Center)
        {
            return null;
        }

        public override string ShowInput(string message, string[] buttons, out string input)
        {
            input = null;
            return null;
        }

        /// <summary>
        /// An error meant for the user becomes an exception, so the test that caused it fails.
        /// </summary>
        public override void ShowError(string error)
        {
            throw new InvalidOperationException(error);
        }
        
        #region IUIService Members

        public override void ActivateLegendPanel(string title)
        {

        }
        public override bool? ShowWindow(Type windowType, object dataContext, bool isDialog = false, bool isSingle = false, object owner = null)
        {
            return null;
        }

        /// <summary>
        /// Unlike a real dispatcher, the method is never executed.
        /// </summary>
        public override void BeginInvoke(Action method, DispatcherPriority priority = DispatcherPriority.Background)
        {
        }

        public override void Invoke(Action method, DispatcherPriority priority = DispatcherPriority.Background)
        {
        }

        public override void InvalidateRequerySuggested()
        {
        }

        public override void LazyInvoke(Action<object> action, object parameter)
        {
        }

        public override void ShowDiagnosticWindow()
        {
        }

        public override void Show(string header, string message, Exception writeToLogException = null)
        {

        }

        public override bool? OpenWindow(object win, bool isDialog = false, object dataContext = null, object owner = null, bool closeExist = false)
        {
            return null;
        }
        #endregion

        protected override bool? InternalShowWindow(Type type, dynamic dataContext, bool isDialog = false, bool isSingle = false, object owner = null)
        {
            return default(bool?);
        }

        /// <summary>
        /// The public ShowDialog returns null, but this internal path returns an empty string.
        /// </summary>
        protected override string InternalShowDialog(string message, string[] buttons, bool useinput, out string input, string[] checkboxItems = null, List<bool> selectedIndexes = null, TextAlignment textAlign = TextAlignment.Center)
        {
            input = null;
            return "";
        }

        /// <summary>
        /// Answers yes without remembering the choice. This method is not an override.
        /// </summary>
        public bool AskUser(string message, out bool remember)
        {
            remember = false;
            return true;
        }
    }
}
