/*
 * Runs a project controller in a local emulator session and prepares its files and helper
 * processes around each start. When a session attaches, BeforeStart copies the saved configuration
 * and HMI pages into the session folders. It may then start a report server and an HMI web server,
 * and it waits for the project's ControllerStarted event to open a browser or client window. When
 * the session stops, StopRT ends the processes it started and closes that window; Dispose unhooks
 * the session and deletes the browser profile folder. Most members dereference the current
 * ControllerConfiguration, so it must be set first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using SelbeLia.Controllers.Adapters.ControllerPage;
using SelbeLia.Controllers.Adapters.ImportPLCOpen;
using SelbeLia.Controllers.Services.ConfigurationService;
using Controllers.ControllerTypes;
using Controllers.Ports;
using Controllers.Protocols.ModbusMaster;
using Controllers.RT.Emulator;
using Controllers.Ports;
using FB.TreeStruct;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Framework.Core.DataModel.Instances;
using ItemInstance = AlvaVio.Framework.Core.DataModel.Instances.ItemInstance;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Visual;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.SelbeLia.Common;
using ControllerType = Controllers.ControllerTypes.ControllerType;
using SelbeLia.Hlp;
using AlvaVio.Library.Linq;
using SelbeLia.Common;
using SelbeLia.Resources;

namespace SelbeLia.Controllers.Adapters
{
    /// <summary>
    /// Контроллер отладки - логическое устройство для работы в режиме отладки и создания бинарных образов конфигурации.
    /// </summary>
    [HbmProperty]
    public class DebugControllerInstance : WindowsControllerInstance, IInstanceAdapter, IDisposable, IEditorAdapter
    {
        /// <summary>
        /// When true, a local session keeps the base default UDP remote port; when false,
        /// DefaultUDPRemotePort returns 0 for local sessions.
        /// </summary>
        public static bool EnableLocalFixedDefaultPort = true;

        public DebugControllerInstance(): base(string.Empty)
        {
        }

        /// <summary>
        /// Unlike StandaloneControllerInstance, the type ID is used whole as TypeID and is not
        /// split into type and model numbers, so the type code stays empty.
        /// </summary>
        public DebugControllerInstance(string typeID): base(typeID)
        {
            ControllerType controllerType = new ControllerType()
            {
                TypeID = _typeID
            };
            Type = controllerType;
            Type.TypeCode = new ItemTypeCode();
            ContollerTimeFormat = ControllerTimeFormat.UTC;
            SaveParamsID = true;
        }   

        /// <summary>
        /// Автоматическая загрузка/сохранение конфигурации (отключается для Desktop и Device Emulator).
        /// </summary>
        [Browsable(false)]
        public override bool AutostartPLC
        {
            get
            {
                // Autostart needs the base setting and a local target. A configuration that is not
                // in imitation mode and has a nonzero EthAddress turns it off, while a null
                // configuration falls through to true.
                if (!base.AutostartPLC)
                {
                    return false;
                }
                if (ControllerConfiguration != null && !ControllerConfiguration.ImitationMode && ControllerConfiguration.EthAddress != 0)
                {
                    return false;
                }
                return true;
            }
            set
            {
                base.AutostartPLC = value;
            }
        }

        /// <summary>
        /// Casts CurrentConfig; members that dereference it without a null check throw when no
        /// configuration is current.
        /// </summary>
        private ControllerConfiguration ControllerConfiguration => (ControllerConfiguration)CurrentConfig;

        public override List<PortInstance> GetPortForUpperScanDriver()
        {
            // Outside imitation mode real ports are preferred: Ethernet ports with the upper-level
            // driver come first, and only if there are none, RS ports with the upper-level or
            // class driver taken together.
            if (!ControllerConfiguration.ImitationMode)
            {
                var portInstances1 = FindRawPortsByDriverID(ProtocolDrivers.UpperLevel, typeof(EthernetInstance));
                if (portInstances1.Count > 0)
                {
                    return portInstances1;
                }
                var portInstances2 = FindRawPortsByDriverID(ProtocolDrivers.UpperLevel, typeof(RSInstance));
                portInstances2.AddRange(FindRawPortsByDriverID(ProtocolDrivers.ClassDriver, typeof(RSInstance)));
                if (portInstances2.Count > 0)
                {
                    return portInstances2;
                }
            }
            // In imitation mode, or when no real port is found, a loopback Ethernet port is built
            // in memory carrying a single upper-level protocol.
            var portType = new PortType
                           {
                               TypeID = "Ethernet",
                               InstanceClass = "Controllers.Ports.EthernetInstance, Controllers"
                           };
            var ethernetInstance = (EthernetInstance) portType.CreateInstance();
            var protocol = new global::Controllers.Ports.Protocol
                           {
                               TypeID = "EthernetUpperLevel",
                               InstanceClass = "Controllers.Ports.ProtocolUpLevel, Controllers",
                               DriverID = (int) ProtocolDrivers.UpperLevel
                           };
            var newInstance = (ProtocolUpLevel)protocol.CreateInstance();
            // The protocol number is this controller's position among the parent's ungrouped
            // controller children, e.g. the third controller gets 2.
            newInstance.Number = ControllerConfiguration.ControllerInstance.Parent
                .GetUngrouppedChildElements(SelbeLiaTypes.Controller, true).IndexOf(ControllerConfiguration.ControllerInstance);
            newInstance.PortInstance = ethernetInstance;
            ethernetInstance.ProtocolInstances = new ProtocolInstance[]
                                                 {
                                                     newInstance
                                                 };
            ethernetInstance.MainIPAddress = IPAddress.Loopback;
            return new List<PortInstance>()
                   {
                       ethernetInstance
                   };
        }

        public override bool FindRedundancyProtocol()
        {
            return false;
        }

        public static bool UseOwnClient = false;

        public override List<PortInstance> FindRawPortsByDriverID(ProtocolDrivers protocolDriverID, Type portType)
        {
            return ControllerConfiguration.FindRawPortsByDriverID(protocolDriverID, portType);
        }

        /// <summary>
        /// Resolves to a Config folder next to the assembly holding StandaloneControllerInstance;
        /// being static lets the static OpenBrowser use it too.
        /// </summary>
        protected static string ProgramConfigPathImpl => Path.Combine(PathUtils.GetAssemblyDirectory(typeof(StandaloneControllerInstance)), "Config");

        protected override string ProgramConfigPath => ProgramConfigPathImpl;

        /// <summary>
        /// These are handles of processes this instance started, and StopRT kills and disposes them
        /// and sets them back to null. Processes found already running are not stored here.
        /// </summary>
        protected AlvaVio.Library.ProcessHlp.ProcessHlpInfo _webServer;
        protected AlvaVio.Library.ProcessHlp.ProcessHlpInfo _nodeJSServer;
        private Process _explorerProc;

        /// <summary>
        /// Default HMI port, used by EffectiveWebPort when WebPort is 0 and passed to the report
        /// server as the web server address.
        /// </summary>
        public const int HMIWebServerPort = 8043;

        private const string HMIStartPage = "index.html";
        private const string HMIWebServerExe = "nginx.exe";
        /// <summary>
        /// {0} is replaced by the web server folder in StartWebServer, so the server reads its
        /// configuration file from that folder's conf subfolder.
        /// </summary>
        private const string HMIWebServerArguments = "-p . -c \"{0}\\conf\\nginx-mplc.conf\" ";
        private const string HMIWebServerFolder = "nginx";
        private const string NodeJSServerFolder = "nodejs";
        private const string NodeJSServerExe = "node_elnemex.exe";

        private const string pathToClientBrowserFolder = "client";
        private const string ClientBrowserExe = "SelbeLia4DClient.exe";
        private const string ClientName = "SelbeLia 4D Client";

        public override uint SystemCode => 0xA4F345BE;

        protected override int DefaultUDPRemotePort
        {
            get
            {
                // Only local sessions are affected: with EnableLocalFixedDefaultPort off they get
                // 0 instead of the base default port, and remote sessions always use the base
                // value.
                if (_local)
                {
                    if (EnableLocalFixedDefaultPort)
                    {
                        return base.DefaultUDPRemotePort;
                    }
                    return 0;
                }
                return base.DefaultUDPRemotePort;
            }
        }

        protected override bool CreateSession()
        {
            // The session gets this controller's EthAddress only after the base session was
            // created; on failure nothing is copied and false is returned.
            if (base.CreateSession())
            {
                Session.EthAddress = ControllerConfiguration.EthAddress;
                return true;
            }
            return false;
        }

        protected override string GetLogFileName()
        {
            // One log file per day inside the logs subfolder of the working directory, named by
            // two-digit year, month and day.
            return Path.Combine(GetWorkingDirectory(null), "logs\\log_" + DateTime.Now.ToString("yy_MM_dd") + ".txt");
        }

        public override string GetWorkingDirectory(string pathToExe)
        {
            // pathToExe is ignored; the folder is WorkingFolder\Debug_<project>\<controller
            // display name>\PLC and is created on every call, which does nothing if it already
            // exists.
            var path = Path.Combine(ApplicationHlp.WorkingFolder, "Debug_" + ControllerConfiguration.ProjectInstance.Name, ControllerConfiguration.ControllerInstance.DisplayName, "PLC");
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Project and controller names joined by a colon, e.g. project P and controller C give
        /// P:C.
        /// </summary>
        public override string Name => ControllerConfiguration.ProjectInstance.Name + ":" + ControllerConfiguration.ControllerInstance.DisplayName;

        public override string ToString()
        {
            // Falls back to the type name when no configuration is current.
            if (ControllerConfiguration != null)
            {
                return ControllerConfiguration.ControllerName;
            }
            return Type.Name;
        }

        protected override void OnSessionAttached()
        {
            // The base attachment runs first, then the handlers are hooked on the attached
            // Session; Dispose removes them again.
            base.OnSessionAttached();
            Session.BeforeStart += SessionOnBeforeStart;
            Session.Stopped += SessionOnStopped;
        }

        private void SessionOnStopped(object sender, EventArgs eventArgs)
        {
            StopRT();
        }

        private void StopRT()
        {
            // Unhooks the ProjectEvent handler added in SessionOnBeforeStart so a later
            // ControllerStarted does not open a browser for a stopped session.
            if (ControllerConfiguration != null && ControllerConfiguration.ProjectInstance != null)
            {
                ControllerConfiguration.ProjectInstance.ProjectEvent -= ProjectInstanceOnProjectEvent;
            }
            // Each server is stopped in its own try block, so a failure with the web server still
            // lets the report server and the client window be closed.
            try
            {
                if (_webServer != null)
                {
                    if (!_webServer.HasExited)
                    {
                        _webServer.Kill();
                    }
                    _webServer.Dispose();
                    _webServer = null;
                    // After ending its own handle it also passes the executable name without
                    // extension to ProcessHlp.KillByName.
                    ProcessHlp.KillByName(Path.GetFileNameWithoutExtension(HMIWebServerExe));
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
            try
            {
                if (_nodeJSServer != null)
                {
                    if (!_nodeJSServer.HasExited)
                    {
                        _nodeJSServer.Kill();
                    }
                    _nodeJSServer.Dispose();
                    _nodeJSServer = null;
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
            CloseClientWindow();
        }

        private void CloseClientWindow()
        {
            if (_explorerProc != null)
            {
                // The client is closed through its window instead of being killed, and the handle
                // is then dropped.
                ProcessHlp.CloseProcessViaWindow(_explorerProc);
                _explorerProc = null;
            }
        }

        private void SessionOnBeforeStart(EmulatorSession session, bool isNewProcess)
        {
            // In imitation mode the web server folder is shared by the project under
            // Debug_<project>\web_imit; otherwise it is the session's own working directory.
            var webServerWorkingFolder = ControllerConfiguration.ImitationMode ? Path.Combine(ApplicationHlp.WorkingFolder, "Debug_" + ControllerConfiguration.ProjectInstance.Name, "web_imit") : session.WorkingDirectory;
            // A nonzero EthAddress gets its own htdocs subfolder, e.g. address 3 uses htdocs\3,
            // matching the /3/ path OpenBrowser puts in the URL.
            var HMIWorkingFolder = ControllerConfiguration.EthAddress == 0 ? Path.Combine(webServerWorkingFolder, "htdocs") : Path.Combine(webServerWorkingFolder, "htdocs", ControllerConfiguration.EthAddress.ToString());
            string destinationPath = Path.Combine(ApplicationHlp.WorkingFolder, "Debug_" + ControllerConfiguration.ProjectInstance.Name, ControllerConfiguration.ControllerInstance.DisplayName);
            // The saved cfg folder replaces the session's cfg only when auto-load is enabled and a
            // config.bin exists; otherwise the session keeps what it has.
            if (!DisableAutoLoadConfig && File.Exists(Path.Combine(destinationPath, "cfg", "config.bin")))
            {
                DirectoryHlp.RemoveFiles(Path.Combine(session.WorkingDirectory, "cfg"));
                DirectoryHlp.Copy(Path.Combine(destinationPath, "cfg"), Path.Combine(session.WorkingDirectory, "cfg"));
            }
            var showHMI = ContainsHMI(ControllerConfiguration);
            // HMI pages are refreshed the same way, clearing the target folder before copying so
            // no stale pages remain.
            if (!DisableAutoLoadConfig)
            {
                var sourceHMIPath = Path.Combine(destinationPath, "htdocs");
                if (Directory.Exists(sourceHMIPath))
                {
                    DirectoryHlp.RemoveFiles(HMIWorkingFolder);
                    DirectoryHlp.Copy(sourceHMIPath, HMIWorkingFolder);
                }
            }
            // Helper servers are considered only when there are HMI pages or reports, and they are
            // started only when the session allows HMI autostart.
            if (showHMI || ControllerConfiguration.HasReports)
            {
                if (session.AutostartHMI)
                {
                    if (showHMI)
                    {
                        // The browser opens later, once the project reports this controller as
                        // started.
                        ControllerConfiguration.ProjectInstance.ProjectEvent += ProjectInstanceOnProjectEvent;
                    }
                    // The report server starts before the web server and only when there are
                    // reports; failures here are only logged, so the session start itself goes on.
                    try
                    {
                        if (ControllerConfiguration.HasReports)
                        {
                            StartNodeJS(session, webServerWorkingFolder);
                        }
                        if (ControllerConfiguration.ImitationMode && isNewProcess)
                        {
                            // A newly started imitation process learns where the HMI pages are
                            // through a /webdir argument appended to its start arguments.
                            session.StartArguments = session.StartArguments + " /webdir:\"" + HMIWorkingFolder + "\"";
                        }
                        StartWebServer(session, webServerWorkingFolder);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex);
                    }
                }
            }
        }

        public static bool ContainsHMI(ControllerConfiguration config)
        {
            // HMI is present when the configuration's additional files include index.html inside
            // the HMI folder.
            return config.AdditionalFiles.ContainsKey(Path.Combine(config.AdditionalFolderHMI, HMIStartPage));
        }

        private void StartNodeJS(EmulatorSession session, string workingFolder)
        {
            // The server lives under the Config folder, in the directory part of ProcessFileName,
            // in the NodeJSServerFolder subfolder.
            var pathToNodeJS = Path.Combine(ProgramConfigPath, Path.GetDirectoryName(ProcessFileName), NodeJSServerFolder);
            try
            {
                // An already running process with this name is reused. It is only logged, not
                // stored, so StopRT does not stop it.
                var process = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(NodeJSServerExe).ToUpper()).FirstOrDefault();
                if (process == null)
                {
                    DirectoryHlp.CheckDirectory(Path.Combine(workingFolder, "logs"), true);
                    // Arguments pass the folder's index.js script, this controller's EthAddress,
                    // the loopback web server address on HMIWebServerPort and a timestamped log
                    // file under logs.
                    string arguments = $"\"{pathToNodeJS}\\index.js\" --exemplars {ControllerConfiguration.EthAddress} --mplc \"http://127.0.0.1:{HMIWebServerPort}\" --log \"logs/nodejs_{DateTime.Now.ToString("yy_MM_dd_hh_mm_ss")}.txt\"";
                    _nodeJSServer = ProcessHlp.StartProcess(Path.Combine(pathToNodeJS, NodeJSServerExe), arguments, workingFolder, true);
                    var exited = _nodeJSServer == null || _nodeJSServer.WaitForExit(500);
                    // A null handle from StartProcess is logged as a failure; otherwise the new
                    // process id is logged.
                    if (_nodeJSServer == null)
                    {
                        session.Log("Failed start nodejs");
                    }
                    else
                    {
                        session.Log("Start nodejs pid={0}", _nodeJSServer.Process.Id);
                    }
                }
                else
                {
                    session.Log("Found nodejs pid={0}", process.Id);
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex, pathToNodeJS, session.WorkingDirectory);
            }
        }

        private void StartWebServer(EmulatorSession session, string webServerWorkingFolder)
        {
            var pathToHMIWebServerFolder = Path.Combine(ProgramConfigPath, Path.GetDirectoryName(ProcessFileName), HMIWebServerFolder);
            try
            {
                // A running web server with this name is reused and logged but not stored, so
                // StopRT does not end it through the handle.
                var process = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(HMIWebServerExe).ToUpper()).FirstOrDefault();
                if (process == null)
                {
                    Directory.CreateDirectory(Path.Combine(webServerWorkingFolder, "logs"));
                    Directory.CreateDirectory(Path.Combine(webServerWorkingFolder, "temp"));
                    string arguments = string.Format(HMIWebServerArguments, pathToHMIWebServerFolder);
                    _webServer = ProcessHlp.StartProcess(Path.Combine(pathToHMIWebServerFolder, HMIWebServerExe), arguments, webServerWorkingFolder, hide: true);
                    // Waiting up to 500 ms separates three outcomes. Started but already exited is
                    // logged as a crash with its exit code, no handle is logged as a failure to
                    // start, and still running is logged with its pid.
                    var exited = _webServer == null || _webServer.WaitForExit(500);
                    if (_webServer != null && exited)
                    {
                        session.Log($"http crashed. Error : {_webServer.Process.ExitCode}");
                    }
                    else if (exited)
                    {
                        session.Log("Failed start http");
                    }
                    else
                    {
                        session.Log("Start http pid={0}", _webServer.Process.Id);
                    }
                }
                else
                {
                    session.Log("Found http pid={0}", process.Id);
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex, pathToHMIWebServerFolder, session.WorkingDirectory);
            }
        }

        private void ProjectInstanceOnProjectEvent(object sender, NotifyProjectEventEventArgs notifyProjectEventEventArgs)
        {
            // Reacts only to ControllerStarted for this controller's own item; other controllers
            // in the project are ignored.
            if (notifyProjectEventEventArgs.Action == NotifyProjectAction.ControllerStarted)
            {
                if (notifyProjectEventEventArgs.Item == ControllerConfiguration.ControllerInstance)
                {
                    // The handle is kept so CloseClientWindow can close the window when the
                    // session stops.
                    _explorerProc = OpenBrowser("127.0.0.1", EffectiveWebPort, ControllerConfiguration.EthAddress, ControllerConfiguration.FullScreen, ControllerConfiguration.BrowserTitle);
                    Session?.Log("Start browser");
                }
            }
        }

        public static Process OpenBrowser(string ipaddress, int port, int number, bool fullScreen = false, string browserTitle = null)
        {
            try
            {
                // Number 0 opens index.html at the server root; any other number adds a path
                // segment, e.g. 2 gives /2/index.html.
                var re = number == 0
                    ? $"http://{ipaddress}:{port}/{HMIStartPage}"
                    : $"http://{ipaddress}:{port}/{number}/{HMIStartPage}";
                // With the own client enabled, its executable in the client folder is started with
                // the URL, -d, a -t title (ClientName when none is given) and -f for full screen.
                if (CommonSettings.UseOwnClient)
                {
                    var pathToClient = Path.Combine(ProgramConfigPathImpl, Path.GetDirectoryName(@"MasterPLC\WIN32\mplc.exe"), pathToClientBrowserFolder);
                    string param = "";
                    if (fullScreen) param = "-f";
                    string title = browserTitle;
                    var startInfo = new ProcessStartInfo(Path.Combine(pathToClient, ClientBrowserExe), re + " -d -t \"" + (title ?? ClientName) + "\" " + param) {CreateNoWindow = false, UseShellExecute = false};
                    return Process.Start(startInfo);
                }
                // Without the own client, full screen defaults to a --kiosk switch; a configured
                // browser path then picks the switch by what the path contains.
                string k = "";
                if (fullScreen)
                    k = "--kiosk ";
                if (!string.IsNullOrEmpty(CommonSettings.PathToBrowser))
                {
                    if (fullScreen)
                    {
                        if (CommonSettings.PathToBrowser.Contains("iexplore"))
                        {
                            k = "-k ";
                        }
                        else if (CommonSettings.PathToBrowser.Contains("firefox"))
                        {
                            k = "";
                        }
                        else
                        {
                            // For other browsers one temporary profile folder is created on first
                            // use and reused by later calls because the field is static; Dispose
                            // deletes it.
                            if (_tempDataDir == null)
                            {
                                _tempDataDir = DirectoryHlp.GetTemporaryDirectory();
                            }
                            k = "--user-data-dir=\"" + _tempDataDir + "\" --kiosk -app=";
                        }
                    }
                    var startInfo = new ProcessStartInfo(CommonSettings.PathToBrowser, k + re) {CreateNoWindow = true, UseShellExecute = true};
                    return Process.Start(startInfo);
                }
                // With no browser path, the URL itself is started with the switch as arguments.
                return Process.Start(re, k);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }
            // Any failure is logged and null is returned, so callers get no handle.
            return null;
        }

        private static string _tempDataDir;

        public override string[] GetCustomActionsList()
        {
            // A single custom action, which DoCustomAction matches by the same exact string.
            return new[] {"Импортировать..."};
        }

        public override object DoCustomAction(string action)
        {
            // Import runs ImportPLCOpenService on HostItem, and the action is then still passed to
            // the base implementation.
            if (action == "Импортировать...")
            {
                var importService = new ImportPLCOpenService(HostItem);
                importService.Import();
            }
            return base.DoCustomAction(action);
        }

        void IDisposable.Dispose()
        {
            // Handlers are removed before the session is dropped, undoing OnSessionAttached.
            if (Session != null)
            {
                Session.BeforeStart -= SessionOnBeforeStart;
                Session.Stopped -= SessionOnStopped;
                Session = null;
            }
            // The temporary browser profile folder is held in a static field and shared by all
            // instances; a failed delete is only logged.
            if (_tempDataDir != null && Directory.Exists(_tempDataDir))
            {
                try
                {
                    Directory.Delete(_tempDataDir, true);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex, _tempDataDir);
                }
            }
        }

        /// <summary>
        /// Set by GetEditor; the import action reads it.
        /// </summary>
        public ItemInstance HostItem { get; set; }

        /// <summary>
        /// Порт веб-сервера HMI из настроек драйвера узла (0 - порт по умолчанию).
        /// </summary>
        public int WebPort { get; set; }

        public int EffectiveWebPort
        {
            // 0 means the default, e.g. WebPort 0 gives 8043 and 9000 gives 9000.
            get { return WebPort != 0 ? WebPort : HMIWebServerPort; }
        }
        /// <summary>
        /// Adds nothing to the configuration; UpdateItemInProject is empty as well.
        /// </summary>
        public void CreateConfig(SelbeLia.Controllers.Services.ConfigurationService.ControllerConfiguration config)
        {
        }

        public void UpdateItemInProject()
        {
        }

        public bool HasEditor()
        {
            return true;
        }

        public IDisposable GetEditor(VisualInstance instance)
        {
            // HostItem is taken from the edited visual instance before the editor is requested
            // from the project's controller page service.
            HostItem = instance.ItemInstance;
            return instance.ProjectInstance.GetService<IControllerPageService>().GetEditor(this);
        }

        public IEnumerable<HostPanel> GetPanels()
        {
            // No extra panels; callers get null rather than an empty sequence.
            return null;
        }        

        public VisualType GetVisualType()
        {
            return CommonItems.CommonEditor;
        }
    }
}
