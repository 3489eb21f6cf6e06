/*
 * Ties one controller item to a running controller session: it builds and checks the
 * configuration, starts or stops the driver and reports results to the user and to the project. UI
 * commands enter through CanExecuteCommand and ExecuteCommand, which call StartDriver, StopDriver,
 * DownloadControllerConfig and the PLC download helpers. The shared state is _session together
 * with the configuration service's ImitationMode and RtConfig; StartDriver sets all of them and
 * StopDriver resets all of them. While a session runs, State_PropertyChanged turns driver state
 * changes into UI messages and project events, and session end routes back into StopDriver.
 */
namespace SelbeLia.Controllers.RT.Services.ControllerManager
{
    using System;
    using System.IO;
    using System.Linq;
    using System.ComponentModel;
    using System.Collections.Generic;

    using AlvaVio.Library;
    using AlvaVio.Framework.Core.Services;
    using AlvaVio.Framework.Core.Services.System;
    using AlvaVio.Framework.Core.DataModel.Messages;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using AlvaVio.Framework.Core.Services.Item;
    using AlvaVio.Framework.Core.Services.Project;
    using AlvaVio.Framework.Core.Services.Project.LongOperations;

    using SelbeLia.Controllers.RT.SystemMessages;
    using SelbeLia.Controllers.RT.Services.ProjectManager;
    using SelbeLia.Controllers.Adapters;
    using SelbeLia.Controllers.Services.ConfigurationService;

    using global::Controllers.RT.Emulator;
    using ControllerTypes = global::Controllers.ControllerTypes;

    [DisplayName("Сервис управления узлом")]
    [ServiceDefinition(typeof(ControllerManagerServiceConfig))]
    public class ControllerManagerService : ItemService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Folder under the program folder that holds one subfolder per controller subtype, each
        /// with the executable that is loaded into the PLC.
        /// </summary>
        private const string ExeRelativePath = "Config\\MasterPLC";

        /// <summary>
        /// Wait time used by WaitConfigLoaded when the caller passes no timeout.
        /// </summary>
        private static readonly TimeSpan WaitConfigLoadedTimeout = TimeSpan.FromSeconds(180);

        /// <summary>
        /// Running controller session; it is null whenever the driver is stopped, and the command
        /// checks and StartDriver test it for that.
        /// </summary>
        private ControllerSession _session;

        private ProjectManagerService _projectManagerService;
        public ProjectManagerService ProjectManagerService
        {
            get
            {
                // Looked up once and cached; Dispose clears the cache, so the next access searches
                // the item's services again.
                if (_projectManagerService == null)
                {
                    _projectManagerService = this.ItemInstance.FindService<ProjectManagerService>();
                }

                return _projectManagerService;
            }
        }

        public ControllerManagerServiceConfig ControllerManagerServiceConfig
        {
            get
            {
                // The framework supplies the config of the type named in ServiceDefinition, so
                // this cast matches the declared config class.
                return (ControllerManagerServiceConfig)ServiceConfig;
            }
        }

        /// <summary>
        /// Возвращает имя актуальной модификации контроллера
        /// </summary>
        /// <param name="driver">Драйвер контроллера</param>
        /// <returns>Имя модификации или null если не определила</returns>
        public string GetControllerPlatform(global::Controllers.RT.ControllerDriver driver)
        {
            // A platform id of 0 means the controller has not reported its modification yet, so no
            // lookup is made.
            if (driver.State.PlatformId == 0)
            {
                return null;
            }

            // An id that is missing from the configured platform table also yields null rather
            // than an error.
            if (ControllerManagerServiceConfig.Platforms.TryGetValue(driver.State.PlatformId, out var platform))
            {
                return platform.Name;
            }

            return null;
        }

        /// <summary>
        /// Возвращает имя для отображения актуальной модификации контроллера
        /// </summary>
        /// <param name="driver">Драйвер контроллера</param>
        /// <returns>Имя модификации или null если не определила</returns>
        public string GetControllerPlatformDisplayName(global::Controllers.RT.ControllerDriver driver)
        {
            if (driver.State.PlatformId == 0)
            {
                return null;
            }

            if (ControllerManagerServiceConfig.Platforms.TryGetValue(driver.State.PlatformId, out var platform))
            {
                // Falls back to the internal name when no display name is configured.
                return platform.DisplayName ?? platform.Name;
            }

            return null;
        }

        public ControllerSession Session
        {
            get
            {
                return _session;
            }
        }

        public ControllerConfiguration Configuration
        {
            get
            {
                // Null when the item has no configuration service, or when that service has no
                // config yet.
                var res = ConfigurationService;
                return res?.Config;
            }
        }

        public ControllerConfigurationService ConfigurationService
        {
            get
            {
                // Fetched on every access rather than cached, so it always reflects the item's
                // current services.
                return this.ItemInstance.GetService<ControllerConfigurationService>();
            }
        }

        private IUIService UIServ
        {
            get
            {
                return SystemServices.Instance.GetService<IUIService>();
            }
        }

        public bool ExecutingLoadCommand
        {
            get
            {
                // Without a running session or a redundancy manager, nothing can be loading.
                if (Session == null || Session.RedundancyManager == null)
                    return false;
                if (Session.RedundancyManager.MainDriver.ExecutingLoadCommand)
                    return true;
                // The reserve driver is checked only when it exists, that is, when redundancy is
                // in use.
                if (Session.RedundancyManager.ReservDriver != null && Session.RedundancyManager.ReservDriver.ExecutingLoadCommand)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Имя файла используется для загрузки программы в ПЛК
        /// Имя файла может быть фиксированным или начинаться на 'i' для интегрированных контроллеров
        /// </summary>
        private string ExeFileName
        {
            get
            {
                // The item subtype is used as the name of the folder to search.
                string type = AdapterUtils.GetItemSubType(ItemInstance);

                var path = Path.Combine(ApplicationHlp.ProgramFolder, ExeRelativePath);

                // Without the base folder there is nothing to search, and callers treat null as
                // "no PLC file".
                if (!Directory.Exists(path))
                {
                    return null;
                }

                var folder = Path.Combine(path, type);

                string res = null;

                if (!Directory.Exists(folder))
                {
                    // Fallback when no folder matches exactly: the first subfolder whose name is a
                    // case-insensitive prefix of the subtype. For example, with no folder "X200A",
                    // a folder "X200" matches.
                    folder = Directory.EnumerateDirectories(path).FirstOrDefault(s => type.StartsWith(Path.GetFileName(s), true, System.Globalization.CultureInfo.CurrentCulture));
                }

                if (folder != null && Directory.Exists(folder))
                {
                    // Files starting with 'i' are listed first, so an integrated-controller
                    // executable wins over any other .exe in the same folder; with no .exe at all
                    // the result is null.
                    res = Directory.GetFiles(folder, "i*.exe").Concat(Directory.GetFiles(folder, "*.exe")).FirstOrDefault();
                }

                return res;
            }
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            // Stopping first removes the event handlers and raises the stop event while the cached
            // services are still set.
            StopDriver();

            _projectManagerService = null;

            // Drops every subscriber so the disposed service keeps no listeners alive.
            PropertyChanged = null;
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Execute Command

        public bool CanEmulateController()
        {
            // Emulation cannot start while any session, real or emulated, is running; otherwise it
            // is always allowed.
            if (_session != null)
            {
                return false;
            }
            bool canEmulateController;


            canEmulateController = true;
            
            return canEmulateController;
        }

        public override bool CanExecuteCommand(String command, object commandParameter)
        {
            // запрещено выполнение команд при старте модуля
            var last = ItemInstance;
            // Walks up to the ancestor whose grandparent is null. In a chain Root > SystemRoot >
            // Node > Controller, this stops at SystemRoot. The loop expects the item to have a
            // parent.
            while (last.Parent.Parent != null)
            {
                last = last.Parent;
            }

            // Every command is refused unless that top ancestor is the system root, which the
            // existing comment ties to module start-up.
            if (last.RefName != "SystemRoot")
            {
                return false;
            }

            switch (command)
            {
                case "StartControllerWithLoad":
                case "StartControllerWithoutLoad":
                    // Both start commands are offered only while no session runs.
                    return _session == null;

                case "StartControllerEmulate":
                    return CanEmulateController();


                case "StopController":
                    return _session != null;

                case "CheckControllerConfig":
                    return true;

                case "DownloadControllerConfig":
                    // Needs project start mode, a running session and a healthy current driver;
                    // RedundancyManager is used here without a null check.
                    return ProjectManagerService.ProjectMode == ProjectModes.Start && Session != null && Session.RedundancyManager.CurrentDriver.State.StateIsOK;

                case "DownloadPLCController":
                    return ProjectManagerService.ProjectMode == ProjectModes.Start
                        && Session != null && Session.RedundancyManager.CurrentDriver.State.StateIsOK && !string.IsNullOrEmpty(ExeFileName);

                case "OpenClientWindow":
                    return CanOpenClientWindow();

                case "UploadControllerConfig":
                case "WarmRebootController":
                case "ColdRebootController":
                    // These three commands are always disabled.
                    return false;


                default:
                    return base.CanExecuteCommand(command, commandParameter);
            }
        }

        private void ShowErrors(bool res, bool showOkMessage)
        {
            // Only one box is shown, chosen in order: errors, then warnings, then the optional
            // success message.
            if (!res || ConfigurationService.HasErrors)
            {
                UIServ.Show(Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Предупреждение, Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Конфигурация_узла_содержит_ошибки__Подробности_на_закладке_Панели_кнопок__Управление_);
            }

            else if (ConfigurationService.HasWarnings)
            {
                UIServ.Show(Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Сообщение, Controllers.RT.Properties.Resources.ControllerManagerService_ShowErrors_Ошибок_нет__Конфигурация_узла_корректна__Есть_предупреждения__Подробности_на_закладке_Панели_кнопок__Управление_);
            }

            else if (showOkMessage)
            {
                UIServ.Show(Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Сообщение, Controllers.RT.Properties.Resources.ControllerManagerService_ShowErrors_Ошибок_нет__Конфигурация_узла_корректна);
            }

            // The project's error list is replaced, not appended, so it mirrors only the current
            // configuration errors.
            ProjectManagerService.Errors.Clear();
            foreach (SystemMessage msg in ConfigurationService.Errors)
            {
                ProjectManagerService.Errors.Add(msg);
            }
        }

        public override object ExecuteCommand(String command, object commandParameter)
        {
            switch (command)
            {
                case "CheckControllerConfig":
                    {
                        // This is the only command that returns its own result instead of the base
                        // class result.
                        var res = ConfigurationService.CheckControllerConfig();
                        
                        ShowErrors(res, true);

                        return res;
                    }
                case "StartControllerWithLoad":
                    // The start commands pass true as the result, so a warning appears only if the
                    // configuration service itself recorded errors or warnings, and no success box
                    // is shown.
                    StartDriver(ProjectManagerService.ProjectSession, false, true);
                    ShowErrors(true, false);
                    break;
                case "StartControllerWithoutLoad":
                    StartDriver(ProjectManagerService.ProjectSession, false, false);
                    ShowErrors(true, false);
                    break;
                case "StartControllerEmulate":
                    // Emulation keeps the default autoLoad of true.
                    StartDriver(ProjectManagerService.ProjectSession, true);
                    ShowErrors(true, false);
                    break;
                case "StopController":
                    StopDriver();
                    break;
                case "DownloadPLCController":
                    DownloadPLCController();
                    break;
                
                case "OpenClientWindow":
                    OpenClientWindow();
                    break;

                case "DownloadControllerConfig":
                    DownloadControllerConfig(ProjectManagerService.ProjectSession);
                    // StartDriver records its failures in the configuration service instead of
                    // throwing, so the outcome is read back from there.
                    if (ConfigurationService.HasErrors)
                    {
                        UIServ.Show(Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Предупреждение, Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Конфигурация_узла_содержит_ошибки__Подробности_на_закладке_Панели_кнопок__Управление_);
                    }
                    else if (_session == null)
                    {
                        // The "loaded" message is shown only when, with no errors recorded, no
                        // session is left running.
                        UIServ.Show(Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Сообщение, Controllers.RT.Properties.Resources.ControllerManagerService_ExecuteCommand_Конфигурация_узла_загружена);
                    }
                    break;
            }

            // Every command, handled here or not, is also passed to the base class, and its result
            // is returned.
            return base.ExecuteCommand(command, commandParameter);
        }

        #endregion

        #region Session

        /// <summary>
        /// Старт драйвера
        /// </summary>
        /// <param name="projectSession">Проектная сессия</param>
        public void StartDriver(ProjectSession projectSession, bool emulate = false, bool autoLoad = true, EmulatorSession emulatorSession = null, bool recreateConfig = true, ILongOperation longOperation = null)
        {
            try
            {
                // Calling this while a session runs does nothing; callers that want a restart call
                // StopDriver first, as DownloadControllerConfig does.
                if (_session == null)
                {
                    // Set first so that DownloadControllerConfig can later read the mode back and
                    // restart in the same mode.
                    ConfigurationService.ImitationMode = emulate;

                    if (recreateConfig)
                    {
                    bool creationResult = ConfigurationService.CreateConfig();
                    // The config is saved even when creation failed, because the result is checked
                    // only after saving.
                    ConfigurationService.SaveControllerConfig();

                    if (!creationResult)
                    {
                        return;
                    }
                    }

                    // Errors stop the start quietly; the commands show them afterwards through
                    // ShowErrors.
                    if (ConfigurationService.HasErrors)
                    {
                        return;
                    }

                    var config = Configuration;
                    // Publishes the running config; OpenClientWindow, CanOpenClientWindow and
                    // DownloadControllerConfig read it, and StopDriver clears it.
                    ConfigurationService.RtConfig = config;
                    var session = new ControllerSession(config);

                    if (!autoLoad)
                    {
                        // Set only when autoLoad is false; otherwise the value already in the
                        // configuration is kept.
                        config.Instance.DisableAutoLoadConfig = true;
                    }

                    // A freshly built config is always forced into the controller; a reused one is
                    // not.
                    config.Instance.ForceLoadConfig = recreateConfig;
                    {
                        // An external emulator session is attached only to Windows controller
                        // instances; for other instance types it is ignored.
                        if (emulatorSession != null && config.Instance is ControllerTypes.WindowsControllerInstance wci)
                        {
                            wci.Session = emulatorSession;
                        }
                    }

                    // Assigned before ToRuntime so that, if a later step throws, the catch block
                    // sees the session and stops it.
                    _session = session;

                    // Two progress ticks, one before and one after the switch to runtime.
                    longOperation?.Tick(1);

                    _session.ToRuntime(projectSession);

                    longOperation?.Tick(1);
                    
                    _session.SessionEnded += _session_SessionEnded;
                    // Removing the handler before adding it keeps a state object from getting the
                    // same handler twice.
                    _session.RedundancyManager.MainDriver.State.PropertyChanged -= State_PropertyChanged;
                    _session.RedundancyManager.MainDriver.State.PropertyChanged += State_PropertyChanged;
                    if (_session.RedundancyManager.UseRedundancy)
                    {
                        _session.RedundancyManager.ReservDriver.State.PropertyChanged -= State_PropertyChanged;
                        _session.RedundancyManager.ReservDriver.State.PropertyChanged += State_PropertyChanged;
                    }

                    // Raised before Start, so listeners see the new session before the driver
                    // begins running.
                    NotifyPropertyChanged("Session");

                    _session.Start();
                    ProjectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(ItemInstance, NotifyProjectAction.ControllerStarted));

                }
            }
            catch (Exception ex)
            {
                // Any failure is recorded against the item rather than thrown. A partly started
                // session is stopped, and a failure while stopping is recorded as well.
                ConfigurationService.Errors.AddError(ex, ItemInstance);
                if (_session != null)
                {
                    try
                    {
                        StopDriver();
                    }
                    catch (Exception stopEx)
                    {
                        ConfigurationService.Errors.AddError(stopEx, ItemInstance);
                    }
                }
                // Cleared even if StopDriver threw part-way, so a new start is possible.
                _session = null;
            }
        }

        private void State_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Tells the UI messages whether the change came from the main or the reserve driver.
            var main = sender == _session.RedundancyManager?.MainDriver?.State;
            var state = ((global::Controllers.RT.ControllerState)sender);
            if (e.PropertyName == nameof(global::Controllers.RT.ControllerState.LoadingState))
            {
                // Checks the current driver, not the sender, so a reserve driver becoming ready
                // raises the event only if it is the current one.
                if (Session?.RedundancyManager?.CurrentDriver?.State?.LoadingState == global::Controllers.RT.ControllerLoadingState.Ready)
                {
                    ProjectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(ItemInstance, NotifyProjectAction.ConfigurationDownloaded));
                }

                // Loading-state changes affect which commands are enabled, so the UI is asked to
                // re-query them.
                UIServ.InvalidateRequerySuggested();
            }
            else if (e.PropertyName == nameof(global::Controllers.RT.ControllerState.NeedActivation))
            {
                if (state.NeedActivation)
                {
                    // Messages are added and removed by item, message type and main flag, so main
                    // and reserve messages stay separate.
                    UIServ.AddMessage(new ControllerActivationMessage(ItemInstance, main));
                }
                else
                {
                    UIServ.RemoveMessage(ItemInstance, typeof(ControllerActivationMessage), main);
                }
            }
            else if (e.PropertyName == nameof(global::Controllers.RT.ControllerState.ConfigDiffer))
            {
                if (state.ConfigDiffer)
                {
                    UIServ.AddMessage(new ConfigDifferMessage(ItemInstance, main));
                }
                else
                {
                    UIServ.RemoveMessage(ItemInstance, typeof(ConfigDifferMessage), main);
                }
            }
            else if (e.PropertyName == nameof(global::Controllers.RT.ControllerState.ProgramDiffer))
            {
                if (state.ProgramDiffer)
                {
                    // The message carries the program version the controller reports.
                    UIServ.AddMessage(new ProgramDifferMessage(ItemInstance, state.ControllerProgramVersion, main));
                }
                else
                {
                    UIServ.RemoveMessage(ItemInstance, typeof(ProgramDifferMessage), main);
                }
            }
            else if (e.PropertyName == nameof(state.StateIsOK))
            {
                // A change in state health changes whether the download commands are enabled, as
                // checked in CanExecuteCommand.
                UIServ.InvalidateRequerySuggested();
            }
        }

        private void _session_SessionEnded(object sender, EventArgs e)
        {
            // When the session ends on its own, the same cleanup runs as for a manual stop.
            StopDriver();
        }

        /// <summary>
        /// Ожидает завершения загрузки конфигурации
        /// </summary>
        /// <returns>true - считываение завершенно, false - считывание не завершенно</returns>
        public bool WaitConfigLoaded(TimeSpan? timeout = null)
        {
            var session = Session;
            if (session == null)
            {
                // Without a session there is nothing to wait for, so this throws instead of
                // returning false.
                throw new InvalidOperationException(Controllers.RT.Properties.Resources.ControllerManagerService_WaitConfigLoaded_Драйвер_контролллера_остановлен);
            }

            // The condition reads Session again on each check. It returns the helper's result,
            // which the existing comment describes as true when loading finished within the
            // timeout and false otherwise.
            return Utils.WaitForCondition(() => Session.RedundancyManager.CurrentDriver.State.LoadingState == global::Controllers.RT.ControllerLoadingState.Ready, timeout ?? WaitConfigLoadedTimeout);
        }


        public void StopDriver()
        {
            // The service's runtime state is reset even when no session is running.
            var service = ConfigurationService;
            if (service != null)
            {
                service.ImitationMode = false;
                service.RtConfig = null;
            }

            if (_session != null)
            {
                // Handlers are detached before ToDesign and Dispose so that no state change raised
                // during teardown reaches this service.
                _session.SessionEnded -= _session_SessionEnded;
                if (_session.RedundancyManager?.MainDriver?.State != null)
                    _session.RedundancyManager.MainDriver.State.PropertyChanged -= State_PropertyChanged;
                if (_session.RedundancyManager?.UseRedundancy == true)
                {
                    if (_session.RedundancyManager?.ReservDriver?.State != null)
                        _session.RedundancyManager.ReservDriver.State.PropertyChanged -= State_PropertyChanged;
                }

                _session.ToDesign();

                // Passing null as the type removes all of this item's messages, including
                // activation and differ messages for both drivers.
                UIServ.RemoveMessage(ItemInstance, null);

                _session.Dispose();
                _session = null;

                NotifyPropertyChanged("Session");

                // ControllerStopped is raised only when a session actually existed.
                ProjectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(ItemInstance, NotifyProjectAction.ControllerStopped));
            }
        }

        /// <summary>
        /// Загружает конфигурацию в ПЛК
        /// </summary>
        /// <param name="projectSession">Проектная сессия</param>
        /// <param name="recreateConfig">Пересоздавать ли конфигурацию</param>
        public void DownloadControllerConfig(ProjectSession projectSession, bool recreateConfig = true)
        {
            try
            {
                if (_session != null)
                {
                    // The imitation mode is read before StopDriver resets it, so the restart keeps
                    // the same mode.
                    var m = ConfigurationService.ImitationMode;
                    StopDriver();
                    StartDriver(projectSession, m, true, recreateConfig: recreateConfig);
                }
                else
                {
                    StartDriver(projectSession, ConfigurationService.ImitationMode, true, recreateConfig: recreateConfig);
                }

                // When the Ethernet protocol turns off automatic loading, an explicit load command
                // is queued so the download still happens.
                if (ConfigurationService.RtConfig?.EthernetProtocol != null && ConfigurationService.RtConfig.EthernetProtocol.DisableAutoLoadConfig)
                    Session?.RedundancyManager?.PutLoadConfigCommandToCommandsQueue();
            }
            catch (Exception ex)
            {
                ConfigurationService.Errors.AddError(ex, ItemInstance);
            }
            finally
            {
                // The project is notified even when the download failed, after the error was
                // recorded.
                ProjectInstance.InvokeProjectEvent(new NotifyProjectEventEventArgs(ItemInstance, NotifyProjectAction.DownloadControllerConfig));
            }
        }

        /// <summary>
        /// Загрузка конфиг файла из ПЛК
        /// </summary>
        /// <param name="projectSession">Проектная сессия</param>
        /// <param name="selfControlled">Вызвана ли операция из среды разработки</param>
        public void UploadControllerConfig(ProjectSession projectSession, bool selfControlled)
        {
        }

        /// <summary>
        /// Горячий рестарт ПЛК
        /// </summary>
        /// <param name="projectSession">Проектная сессия</param>
        /// <param name="selfControlled">Вызвана ли операция из среды разработки</param>
        public void WarmRebootController(ProjectSession projectSession, bool selfControlled)
        {
        }

        /// <summary>
        /// Холодный рестарт ПЛК
        /// </summary>
        /// <param name="projectSession">Проектная сессия</param>
        /// <param name="selfControlled">Вызвана ли операция из среды разработки</param>
        public void ColdRebootController(ProjectSession projectSession, bool selfControlled)
        {
        }

        #endregion

        /// <summary>
        /// Оповещает всех подписчиков об изменении свойства
        /// </summary>
        /// <param name="name">Имя измененного свойства</param>
        private void NotifyPropertyChanged(String name)
        {
            // Copying to a local is not done, so a handler removed between the check and the call
            // could still be invoked.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        public void ReloadConfig()
        {
            // Requires a running session; Session is dereferenced without a null check.
            Session.RedundancyManager.PutLoadConfigCommandToCommandsQueue();
        }

        public void DownloadPLCController()
        {
            var fileName = ExeFileName;

            if (string.IsNullOrEmpty(fileName))
            {
                // Thrown when no executable was found; the message names the item.
                throw new InvalidOperationException(string.Format(Controllers.RT.Properties.Resources.ControllerManagerService_DownloadPLCController_Ошибка_загрузки_системы__не_найден_файл_PLC_для___0___, ItemInstance.FullName));
            }

            // The file is only queued for download; the redundancy manager runs it later. A
            // running session is required.
            Session.RedundancyManager.PutLoadExecFileCommandToCommandsQueue(fileName: fileName);
        }

        public void OpenClientWindow()
        {
            try
            {
                var config = ConfigurationService.RtConfig;
                if (config != null && config.ImitationMode)
                {
                    // In imitation mode the browser opens on the local host at a fixed port, with
                    // the configured Ethernet address passed as the third argument.
                    DebugControllerInstance.OpenBrowser("127.0.0.1", 8043, config.EthAddress, config.FullScreen, config.BrowserTitle);
                }
                else
                {
                    var ip = ItemInstance.GetPropertyValue<string>("MainIPAddress");
                    var port = ItemInstance.GetPropertyValue<int>("WebPort");
                    var num = ItemInstance.GetPropertyValue<int>("Number");
                    // An unset port of 0 or an all-zero IP address means there is nowhere to
                    // connect, so nothing opens.
                    if (port != 0 && ip != "0.0.0.0")
                    {
                        DebugControllerInstance.OpenBrowser(ip, port, num, config?.FullScreen ?? false, config?.BrowserTitle);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are only traced, never shown to the user or rethrown.
                TimedTrace.WriteException(true, ex);
            }
        }

        public bool CanOpenClientWindow()
        {
            try
            {
                var config = ConfigurationService.RtConfig;
                if (config != null)
                {
                    // With a running config, a node without an HMI never offers the window, and
                    // imitation mode always does.
                    if (!DebugControllerInstance.ContainsHMI(config))
                        return false;
                    if (config.ImitationMode)
                        return true;
                }
                
                // Without a running config, the decision rests only on the item's IP and port
                // properties.
                var ip = ItemInstance.GetPropertyValue<string>("MainIPAddress");
                var port = ItemInstance.GetPropertyValue<int>("WebPort");
                if (port != 0 && ip != "0.0.0.0")
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(true, ex);
            }

            return false;
        }

        /// <summary>
        /// Выполняет вызов POU на контроллере
        /// </summary>
        /// <param name="pouItem">Элемент POU</param>
        /// <param name="parameters">Значение параметров</param>
        public void CallPou(ItemInstance pouItem, List<PouCallParameter> parameters = null)
        {
            if (_session == null)
            {
                // Without a session the call is silently skipped.
                return;
            }

            var def = _session.Config.GetItemDefForItem(pouItem);

            if (def == null)
            {
                // The POU item must belong to the running session's configuration; an unknown item
                // throws.
                throw new InvalidOperationException(string.Format(Controllers.RT.Properties.Resources.ControllerManagerService_CallPou_Не_определен_элемент_в_задаче____0_, pouItem.FullName));
            }

            // The call goes through the session's subscribe-control driver, with null parameters
            // passed on unchanged.
            _session.SubscribeControlDriver.CallPou(def, parameters);
        }
    }
}
