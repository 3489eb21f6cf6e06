/*
 * Builds the running service from its configuration. CreateInitialize reads fixed values from the
 * app config and derives the settings, log and app data paths. It checks that the app data folder
 * accepts writes and prepares the user settings file, and only then creates the log manager.
 * CreateManagers reads the settings file into one UserSettings object, whose save delegate the
 * ping and process settings share, checks the config sections and builds the hosts and managers.
 * ManagersCollection registers them with the bus and starts, stops or restarts them in order.
 * Errors raised before the log manager exists go to the Windows event log.
 */
using SoltaRio.Contracts;
using SoltaRio.Bus;
using SoltaRio.Managers;
using SoltaRio.Managers.Log;
using SoltaRio.Managers.Ping;
using SoltaRio.Managers.Processes;
using SoltaRio.Shared.CommonSettings;
using SoltaRio.Shared.CommonSettings.Abstractions;
using SoltaRio.Shared.CommonSettings.Common;
using SoltaRio.Shared.CommonSettings.Specific;
using SoltaRio.Wcf;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SoltaRio.Shared.WithWixSetupLibrary;
using SoltaRio.Shared.CommonSettings.Endpoints;
using SoltaRio.Shared.Ensuring;
using SoltaRio.Tools;

namespace SoltaRio
{
    public class ServiceInitializer
    {
        private const string EventLogSource = "SoltaRioEventLogSource";
        private const string EventLogName = "SoltaRioEventLogName";

        /// <summary>
        /// Order matters here. The user settings file must exist and be readable before
        /// CreateManagers reads it. The log manager is created only after InitUserSettings, so
        /// failures up to that point are recorded only in the event log through WriteError. Every
        /// exception is rethrown to the caller after being recorded.
        /// </summary>
        public static ManagersCollection CreateInitialize()
        {
            try
            {
                var version     = String.Empty;
                var basePath    = String.Empty;
                var winSrvName  = String.Empty;
                var userSetsRel = String.Empty;
                var appData     = String.Empty;
                var logFolderRel = String.Empty;
                var suffix = String.Empty;
                ReadFixedSettings(out version, out basePath, out winSrvName
                                            , out userSetsRel, out appData 
                                            , out logFolderRel, out suffix);
                var userSetsFull = "";
                var programDataPath = "";
                try
                {
                    // The one configured AppDataPath yields two roots through these extension
                    // methods. programDataPath must be taken first, because the next line replaces
                    // appData with its roaming-path form. That form is used for the write probe
                    // and passed on as the app data path.
                    programDataPath = appData.ToProgramDataPath();
                    appData = appData.ToAppDataRoamingPath();
                    if (!Directory.Exists(appData)) Directory.CreateDirectory(appData);
                    // TrimEnd makes sure exactly one backslash separates the root from the
                    // relative settings path, whether or not the root already ends with one.
                    userSetsFull = programDataPath.TrimEnd('\\') + @"\" + userSetsRel;
                    // BaseDirectory normally ends with a separator, so basePath is handed on
                    // without it.
                    basePath = basePath.TrimEnd('\\');
                    // Writes a scratch file with ASCII text, reads it back, rewrites it with
                    // non-Latin text and deletes it. If the folder cannot be written, read or
                    // cleaned, initialization fails here, before any settings file or log is
                    // touched.
                    var testFile = appData.TrimEnd('\\') + @"\test.txt";
                    File.WriteAllText(testFile, "test");
                    var testVar = File.ReadAllText(testFile);
                    testVar = testVar.Replace("test", "тест");
                    File.WriteAllText(testFile, testVar);
                    File.Delete(testFile);
                }
                catch(Exception)
                {
                    throw;
                }
                
                InitUserSettings(userSetsFull);

                // Logs go under programDataPath, not the roaming app data folder, in the relative
                // folder taken from LogSection.
                var logManager = new LogManager(new LogSettings(programDataPath, logFolderRel, winSrvName));
                logManager.WriteInfo("==========================================================");
                logManager.WriteInfo("Log manager created successfully");
                logManager.WriteInfo($"WinService name: {winSrvName}; version: {version}");
                logManager.WriteInfo($"Test information: this line displays since 12.12.2018");
                logManager.WriteDebugInfo($"basePath: {basePath}");
                logManager.WriteDebugInfo($"userSettingsRelativePath: {userSetsRel}");
                logManager.WriteDebugInfo($"appDataPath: {appData}");
                logManager.WriteDebugInfo($"logFolderRelativePath: {logFolderRel}");
                logManager.WriteDebugInfo($"-------- -------- -------- --------");
                var manColl = CreateManagers(winSrvName, basePath, appData
                                        , userSetsFull, suffix
                                        , logManager, programDataPath);
                return manColl;
            }
            catch (Exception ex)
            {
                // The event log is used because the failure may happen before the log manager
                // exists. The rethrow lets the hosting process see the failure too.
                WriteError(ex.Message + "\r\n" + ex.StackTrace);
                throw;
            }
        }

        static void ReadFixedSettings(out string version, out string basePath, out string winServiceName, out string userSettingsPath, out string appDataPath, out string logFolderPath, out string suffix)
        {
            Console.WriteLine(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            // The "as" cast yields null when GlobalSection is missing or of another type. The Get
            // calls below then throw a NullReferenceException, which CreateInitialize records and
            // rethrows.
            var globalSection = ConfigurationManager.GetSection("GlobalSection") as NameValuesCollection;
            userSettingsPath = globalSection.Get("UserSettingsRelativePath");
            version = globalSection.GetEnsured("Version");
            suffix = globalSection.GetEnsured("Suffix");
            basePath = AppDomain.CurrentDomain.BaseDirectory;
            // The service name is a fixed prefix plus the configured suffix, so suffix "2" gives
            // "SoltaRio_2". The same suffix also goes into both WCF pipe addresses.
            winServiceName = "SoltaRio" + "_" + suffix;

            var logSection = ConfigurationManager.GetSection("LogSection") as NameValuesCollection;
            logFolderPath = logSection.Get("LogsFolderRelativePath");
            appDataPath = globalSection.GetEnsured("AppDataPath");
        }

        static bool IsCustomActionError(NameValuesCollection globalSection)
        {
            if (globalSection.Get("CustomActionFlag").ToLower() == "false") return true;
            return false;
        }

        /// <summary>
        /// Ensures a readable settings file exists at the given path. It tries three sources in
        /// order: the existing file, then a file of the same name one folder up (copied over when
        /// it parses), and finally a freshly created default.
        /// </summary>
        static void InitUserSettings(string userSettingsFullPath)
        {
            // Creating a folder that already exists does nothing, and having the folder lets a
            // default file be saved on first run.
            Directory.CreateDirectory(Path.GetDirectoryName(userSettingsFullPath));
            if (!File.Exists(userSettingsFullPath))
            {
                UserSettingsHelper.SaveUserSettings(new UserSettings(), userSettingsFullPath);
            }
            try
            {
                UserSettingsHelper.ReadUserSettings(userSettingsFullPath);
            }
            catch
            {
                // Path is the file of the same name in the folder above the settings file's
                // containing folder.
                var oldUserSetsPath = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(userSettingsFullPath), @"..\", Path.GetFileName(userSettingsFullPath)));
                // The older file is parsed before its raw text is copied, so a copy that cannot be
                // read is never written. Any failure here is swallowed and left to the second read
                // below.
                try
                {
                    UserSettingsHelper.ReadUserSettings(oldUserSetsPath);
                    var oldUserSetsVar = File.ReadAllText(oldUserSetsPath);
                    File.WriteAllText(userSettingsFullPath, oldUserSetsVar);
                }
                catch { }
            }
            try
            {
                // Re-reads after the possible copy. If the file still cannot be parsed, it is
                // overwritten with defaults and its contents are lost.
                UserSettingsHelper.ReadUserSettings(userSettingsFullPath);
            }
            catch
            {
                var settings = new UserSettings();
                // These checks guarantee that all three sections in the saved file are non-null,
                // whatever the UserSettings constructor sets.
                if (settings.RunningProcessesSection == null) settings.RunningProcessesSection = new UserSettingsSection<UserProcessSetting>();
                if (settings.GeneralProcessesSection == null) settings.GeneralProcessesSection = new UserSettingsSection<UserSetting>();
                if (settings.PingSection == null) settings.PingSection = new UserSettingsSection<UserSetting>();
                UserSettingsHelper.SaveUserSettings(settings, userSettingsFullPath);
            }
        }

        static ManagersCollection CreateManagers(string winServiceName, string basePath, string appDataPath, 
                                                string userSettingsFullPath, string suffix, LogManager logManager, string programDataPath)
        {
            logManager.WriteDebugInfo("Initializing components");
            try
            {
                UserSettings _userSettings = UserSettingsHelper.ReadUserSettings(userSettingsFullPath);
                // The delegate captures this single UserSettings instance. When either the ping or
                // the process settings save, the whole object is written back, so the other's
                // section is saved along with it.
                Action saveSettingsToFile = delegate
                {
                    UserSettingsHelper.SaveUserSettings(_userSettings, userSettingsFullPath);
                };

                // A section that is missing or of another type stops initialization with a message
                // naming it. The catch below logs the message and rethrows.
                var globalSection = ConfigurationManager.GetSection("GlobalSection") as NameValuesCollection;
                if (globalSection == null) throw new Exception("Global fixed service settings section not found in service settings");
                var logSection = ConfigurationManager.GetSection("LogSection") as NameValuesCollection;
                if (logSection == null) throw new Exception("Log fixed service settings section not found in service settings");
                var pingSection = ConfigurationManager.GetSection("PingSection") as NameValuesCollection;
                if (pingSection == null) throw new Exception("Ping fixed service settings section not found in service settings");
                var procSection = ConfigurationManager.GetSection("ProcessesSection") as Shared.CommonSettings.Specific.ProcessesManagerSection;
                if (procSection == null) throw new Exception("Processes fixed service settings section not found in service settings");

                // Missing sections are filled in with empty ones. The file is saved once, and only
                // when at least one section was added.
                var settingsChanged = false;
                if (_userSettings.RunningProcessesSection == null)
                {
                    _userSettings.RunningProcessesSection = new UserSettingsSection<UserProcessSetting>();
                    settingsChanged = true;
                }
                if (_userSettings.GeneralProcessesSection == null)
                {
                    _userSettings.GeneralProcessesSection = new UserSettingsSection<UserSetting>();
                    settingsChanged = true;
                }
                if (_userSettings.PingSection == null)
                {
                    _userSettings.PingSection = new UserSettingsSection<UserSetting>();
                    settingsChanged = true;
                }
                if (settingsChanged)
                {
                    saveSettingsToFile();
                    logManager.WriteInfo("Initialized changable user settings");
                }

                var globalSettings = new GlobalSettings(winServiceName, basePath, programDataPath, globalSection, userSettingsFullPath, appDataPath);
                var pingSettings = new PingSettings(pingSection, _userSettings.PingSection, saveSettingsToFile);
                var processesSettings = new ProcessesSettings(_userSettings.GeneralProcessesSection, _userSettings.RunningProcessesSection, procSection, globalSettings, saveSettingsToFile);
                var wcfHostSettings = new WcfHostSettings(suffix);

                // The bus singleton is shared by both WCF services and by ManagersCollection,
                // which registers every manager on it. Requests from either pipe therefore reach
                // the same managers.
                var winServiceBus = WinServiceBus.Instance as WinServiceBus;
                var wcfServiceHost = new WcfServiceHost(new WcfService(winServiceBus), wcfHostSettings, logManager);
                var wcfForProjectEditorHost = new WcfForProjectEditorHost(new WcfForProjectEditorService(winServiceBus, globalSettings), suffix);
                var pingManager = new PingManager(pingSettings);
                var processesManager = new ProcessesManager(5009, processesSettings, logManager);
                // The order of these arguments is the start, stop and restart order.
                // WcfServiceHost.Start can block while it retries, which delays the processes
                // manager placed after it.
                var managersCollection = new ManagersCollection(
                                            globalSettings, winServiceBus
                                            , pingManager, logManager, wcfServiceHost, wcfForProjectEditorHost
                                            , processesManager);

                logManager.WriteInfo($"-------- -------- -------- --------");
                return managersCollection;
            }
            catch (Exception ex)
            {
                // The error is logged here and rethrown, and CreateInitialize then writes it to
                // the event log as well.
                logManager.WriteError("Initialization error");
                logManager.WriteError(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Writes an error entry to the Windows event log, creating the event source under the
        /// custom log name if it does not exist yet.
        /// </summary>
        private static void WriteError(string message)
        {
            var eventLog = new EventLog
            {
                Source = EventLogSource,
                Log = EventLogName
            };
            eventLog.BeginInit();
            if (!EventLog.SourceExists(EventLogSource))
            {
                EventLog.CreateEventSource(EventLogSource, EventLogName);
            }
            eventLog.EndInit();
            eventLog.WriteEntry(message, EventLogEntryType.Error);
        }
    }

    public class ManagersCollection
    {
        private readonly List<IManager> _managers;
        private readonly ILogManager _logger;
        public GlobalSettings Settings { get; }
        public ManagersCollection(GlobalSettings globalSettings, WinServiceBus requestBus, params IManager[] managers)
        {
            Settings = globalSettings;
            // The first manager that implements ILogManager becomes the error logger. If none is
            // given, failures in the loops below are not recorded.
            _logger = managers?.FirstOrDefault(x => x is ILogManager) as ILogManager;
            // A null params array becomes an empty list, so the loops below do nothing.
            _managers = managers != null ? new List<IManager>(managers) : Enumerable.Empty<IManager>().ToList();
            // Every manager is registered with the bus, including the log manager and both WCF
            // hosts.
            requestBus.RegisterInstances(_managers.ToArray());
        }
        /// <summary>
        /// Starts the managers in list order. An exception from one is logged, and the remaining
        /// managers are still started.
        /// </summary>
        public void StartAll()
        {
            foreach (var manager in _managers)
            {
                try { manager.Start(); }
                catch(Exception ex)
                {
                    _logger?.WriteError("Error starting manager " + manager.GetType().Name);
                    _logger?.WriteError(ex.Message);
                }
            }
        }
        /// <summary>
        /// Stops the managers in the same order as StartAll, not in reverse, with the same
        /// per-manager error handling.
        /// </summary>
        public void StopAll()
        {
            foreach (var manager in _managers)
            {
                try { manager.Stop(); }
                catch (Exception ex)
                {
                    _logger?.WriteError("Error stopping manager " + manager.GetType().Name);
                    _logger?.WriteError(ex.Message);
                }
            }
        }
        public void RestartAll()
        {
            foreach (var manager in _managers)
            {
                try { manager.Restart(); }
                catch (Exception ex)
                {
                    _logger?.WriteError("Error restarting manager " + manager.GetType().Name);
                    _logger?.WriteError(ex.Message);
                }
            }
        }
    }
}
