/*
 * Starts the tray application. It reads the CommonSection configuration, prepares the settings
 * files and logging, and hooks global exception handlers. When EnableService is "true", it also
 * opens the duplex WCF link to the background service and a notification endpoint. After
 * construction, all work comes through the ICommand properties, which open the process window, the
 * ping window or a settings dialog, change the theme or exit. The _enableService flag, read once
 * in ReadSettings, makes each command choose between full service mode and a client-settings-only
 * mode. WCF replies and notifications reach the UI through the TrayBus singleton, not through this
 * class.
 */
namespace SolreVel
{
    using System;
    using System.Windows;
    using System.Windows.Input;


    using SolreVel.Bus;
    using SolreVel.Services.ClientRunning;
    using SolreVel.Services.Autostarting;
    using SolreVel.Services.TitleRetrieving;
    using SolreVel.Wcf;
    using SolreVel.Services.Logging;
    using SolreVel.View;
    using SolreVel.Vm;
    using SoltaRio.Shared.CommonSettings.Specific;
    using SolreVel.Services.WorkingWithSetting;
    using System.Configuration;
    using SoltaRio.Shared.Ensuring;
    using SoltaRio.Shared.WithWixSetupLibrary;
    using System.Collections.Specialized;
    using SoltaRio.Shared.CommonSettings.Common;
    using System.IO;
    using SoltaRio.Shared.CommonSettings;
    using SoltaRio.Shared.CommonSettings.Endpoints;
    using Common;
    using Melnovio.MVVM;

    public class MainManager
    {
        private TrayWcfService _wcfService;
        private TrayWcfCallbackService _wcfCallback;

        private TrayWcfServiceRequestHandlers   _wcfServiceHandlers;
        
        private TrayWcfNotificationService _clientNotificationWcfService;

        private TrayWcfNotificationHost _clientNotificationWcfHost;

        /// <summary>
        /// These paths stay empty when the config has no CommonSection, and they are handed to
        /// ServiceSettingsService only in service mode.
        /// </summary>
        private string _userSettingsPath = string.Empty;

        private string _monitorSettingsPath = string.Empty;
        private ServiceSettingsService _serviceSettingsService;

        readonly IDialogService _dialogService = new DialogService();

        /// <summary>
        /// This is the roaming root passed to TitleService.Init; it stays empty when CommonSection
        /// is absent.
        /// </summary>
        private string _appRoamingPath = string.Empty;

        /// <summary>
        /// Only ReadSettings sets this flag, from the EnableService key; only the exact string
        /// "true" turns it on, so "True" or "1" leave it false.
        /// </summary>
        private bool _enableService;

        private string _suffix;

        /// <summary>
        /// Instance property initializers run before the constructor body, so Title and
        /// SettingsTitle are computed before TitleService.Init is called below.
        /// </summary>
        public string Title { get; } = TitleService.GetTitleForProcsWindow(false);

        public string SettingsTitle { get; } = TitleService.GetSettingsTitle();


        /// <summary>
        /// These static titles are read once, when the type is first used, which is also before any
        /// instance calls TitleService.Init.
        /// </summary>
        public static string ShortTitle { get; } = TitleService.ShortTitle;

        public static string ShortSettingsTitle { get; } = TitleService.ShortSettingsTitle;

        public static string ExitTitle { get; } = TitleService.ExitTitle;

        /// <summary>
        /// ReadSettings runs first because every later step uses the suffix, mode flag, paths or
        /// log target it sets; the global handlers are attached only after it, so an exception from
        /// ReadSettings is not routed through ShowException.
        /// </summary>
        public MainManager()
        {
            // The SetupLog object spans the whole initialization and is disposed when the
            // constructor finishes or throws.
            using (SetupLog.Create(LocationHelper.GetAndCreate_MonitorFolder_Trimmed("MonitorLogs")))
            {
                ReadSettings();

                // This step uses Application.Current, so MainManager must be created after the WPF
                // Application object exists.
                InitUnhandledExceptions();

                // If the CommonSection is absent, _suffix is still null here and the name becomes
                // "SoltaRio_" with nothing after it.
                TitleService.Init("SoltaRio_" + _suffix, _appRoamingPath);

                // The line goes to the log target that InitLogging set in ReadSettings.
                SingletonBase<LogService>.Instance.WriteLine("Monitor initialization. Test information: this line displays since 25.01.2019");

                // Without service mode, no WCF objects, ServiceSettingsService or request handlers
                // are created, and those fields stay null.
                if (_enableService)
                {
                    // The callback must exist first because TrayWcfService is built around it; the
                    // address comes from the suffix, and channel errors are raised on the TrayBus.
                    _wcfCallback = new TrayWcfCallbackService();
                    _wcfService = new TrayWcfService(_wcfCallback, SoltaRio.Shared.Common.WcfCommon.GetServiceAddress(_suffix),
                       (x) => SingletonBase<TrayBus, ITrayBus>.Instance.Raise(x));

                    _serviceSettingsService = SingletonBase<ServiceSettingsService>.Instance;
                    // The paths from ReadSettings must be set before the request handlers receive
                    // this service.
                    _serviceSettingsService.InitPaths(_userSettingsPath, _monitorSettingsPath);

                    _wcfServiceHandlers = new TrayWcfServiceRequestHandlers(_wcfService, _serviceSettingsService);

                    //регистрируем ServiceSettingsService как внутренний сервис
                    (SingletonBase<TrayBus, ITrayBus>.Instance as TrayBus).RegisterInstance(_serviceSettingsService);

                    //регистрируем TrayWcfServiceRequestHandlers как внутренний сервис
                    (SingletonBase<TrayBus, ITrayBus>.Instance as TrayBus).RegisterInstance(_wcfServiceHandlers);

                    //открываем конечную точку, на которую служба шлет коды завершения процессов
                    _clientNotificationWcfService = new TrayWcfNotificationService();
                    _clientNotificationWcfHost = new TrayWcfNotificationHost(_clientNotificationWcfService, _suffix);
                    // The host is opened last in the service branch, after the bus already holds
                    // the settings service and the handlers.
                    _clientNotificationWcfHost.Open();
                }

                // These calls run in both modes, once the optional WCF setup is complete.
                AutostartService.StartClientIfNeeded();
                AutostartService.EveryTimeAction();
            }
        }

        /// <summary>
        /// Without CommonSection the method returns at once, leaving _suffix null, _enableService
        /// false, the paths empty, and neither logging nor ClientSettingsService initialized here;
        /// otherwise it derives all paths, creates or repairs the monitor settings file and hands
        /// ClientSettingsService a wrapper that can save it.
        /// </summary>
        private void ReadSettings()
        {
            NameValueCollection commonSection = ConfigurationManager.GetSection("CommonSection") as NameValueCollection;

            if (commonSection == null)
            {
                return;
            }

            _suffix = commonSection.GetEnsured("Suffix");
            _enableService = commonSection.GetEnsured("EnableService") == "true";

            var appDataPath = commonSection.GetEnsured("AppDataPath");
            // The flag is the inverse of the mode, while the roaming path below always passes
            // true, so the two paths are built the same way only when EnableService is not "true".
            appDataPath = ExtSettingsHelper.InsertAppData(appDataPath, !_enableService);

            var appRoamingPath = commonSection.GetEnsured("AppDataPath");
            appRoamingPath = ExtSettingsHelper.InsertAppData(appRoamingPath, true);
            _appRoamingPath = appRoamingPath;

            var userSettingsRelativePath = commonSection["UserSettingsRelativePath"].ToString();
            _userSettingsPath = appDataPath.TrimEnd('\\') + "\\" + userSettingsRelativePath;

            var monitorSettingsRelativePath = commonSection["MonitorUserSettingsRelativePath"].ToString();
            _monitorSettingsPath = appRoamingPath.TrimEnd('\\') + "\\" + monitorSettingsRelativePath;

            var monitorLogPath = appRoamingPath.TrimEnd('\\') + "\\MonitorLogs";
            // Logging is initialized here, before the constructor writes its first line.
            SingletonBase<LogService>.Instance.InitLogging(monitorLogPath);



            // The folder must exist before SaveUserSettings writes a new file into it.
            if (!Directory.Exists(Path.GetDirectoryName(_monitorSettingsPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_monitorSettingsPath));
            }

            if (!File.Exists(_monitorSettingsPath))
            {
                // On first run both sections are seeded, and BaloonDoneFlag gets false.ToString(),
                // which is the string "False".
                UserSettings newSettings = new UserSettings
                {
                    MonitorSection = new UserSettingsSection<UserSetting>(),
                    BaloonSection = new UserSettingsSection<UserSetting>()
                };

                newSettings.BaloonSection.Add(new UserSetting {Name = "BaloonDoneFlag", Value = false.ToString()});

                UserSettingsHelper.SaveUserSettings(newSettings, _monitorSettingsPath);
            }
          
            // The file is read back in both cases, so one object mirrors what is on disk.
            UserSettings monitorSettings = UserSettingsHelper.ReadUserSettings(_monitorSettingsPath);

            // An existing file that lacks MonitorSection gets an empty one, which is saved
            // immediately so the file and the object agree.
            if (monitorSettings.MonitorSection == null)
            {
                monitorSettings.MonitorSection = new UserSettingsSection<UserSetting>();
                UserSettingsHelper.SaveUserSettings(monitorSettings, _monitorSettingsPath);
            }

            // The closure captures monitorSettings, so each save writes the whole document,
            // BaloonSection included, not just the monitor section.
            Action saveAction = () =>
                {
                    UserSettingsHelper.SaveUserSettings(monitorSettings, _monitorSettingsPath);
                };

            SoltaRio.Shared.CommonSettings.Specific.MonitorSettings settings = new SoltaRio.Shared.CommonSettings.Specific.MonitorSettings(monitorSettings.MonitorSection, saveAction);

            // ClientSettingsService is initialized only on this path, never when CommonSection is
            // missing.
            SingletonBase<ClientSettingsService>.Instance.Initialize(settings);
        }


        /// <summary>
        /// A new DelegateCommand is built on every read of this property, so the 01 line is logged
        /// on each read, not on each execution.
        /// </summary>
        public ICommand ShowMainWindowCommand
        {
            get
            {
                SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 01");

                return new DelegateCommand
                {
                    CanExecuteFunc = () => { return true; },
                    CommandAction = () =>
                    {
                        SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 02");

                        // Only one main window is tracked; if one already exists, of any type, it
                        // is just activated.
                        if (Application.Current.MainWindow == null)
                        {
                            SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 03");

                            if (_enableService)
                            {
                                SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 04");

                                //можно показывать
                                Application.Current.MainWindow = new ProcsInfoWindow(2357);

                                SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 06");

                                Application.Current.MainWindow.Show();
                            }
                            else
                            {
                                SingletonBase<LogService>.Instance.WriteLine("Test_win_not_opens - 05");
                                // Client-only mode has no process window, so the dialog is queued
                                // on the current thread's dispatcher and opens after this command
                                // returns.
                                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(this.ShowOnlyClientSettingsDialog));
                            }
                        }
                        else
                        {
                            Application.Current.MainWindow.Activate();
                        }
                        
                    }
                };
            }
        }

        /// <summary>
        /// The mode picks the dialog: all settings with the service, client settings without it;
        /// either way the dialog is queued rather than shown inside the command.
        /// </summary>
        public ICommand ShowSettingsCommand => new DelegateCommand
            {
                CanExecuteFunc = () => { return true; },
                CommandAction = () =>
                {
                    if(_enableService)
                    {
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(this.ShowAllSettingsDialog));
                    }
                    else
                    {
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(this.ShowOnlyClientSettingsDialog));
                    }
                    
                }
            };

        /// <summary>
        /// The dialog goes through _dialogService, and its callback discards both the result and
        /// the parameter.
        /// </summary>
        private void ShowOnlyClientSettingsDialog()
        {
            ChangeOnlyClientSettingsView view = new ChangeOnlyClientSettingsView(new ClientSettingsVm());

            _dialogService.ShowDialog<bool>(view, (result, parameter) => { }, false, new Uri(
                    "pack://application:,,,/Red.ico",
                    UriKind.RelativeOrAbsolute));
        }

        private void ShowAllSettingsDialog()
        {
            ChangeAllSettingsView view = new ChangeAllSettingsView(new SettingsVm());

            _dialogService.ShowDialog<bool>(view, (result, parameter) => { }, false, new Uri(
                    "pack://application:,,,/Red.ico",
                    UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// A ping window opens only when no main window exists; if a different window is the main
        /// window, the command does nothing.
        /// </summary>
        public ICommand ShowPingWindowCommand => new DelegateCommand
        {
            CanExecuteFunc = () => { return true; },
            CommandAction = () =>
            {
                if (Application.Current.MainWindow == null)
                {
                    Application.Current.MainWindow = new PingWindow();
                    Application.Current.MainWindow.Show();
                }
                else
                {
                    if (Application.Current.MainWindow is PingWindow)
                    {
                        Application.Current.MainWindow.Activate();
                    }
                }
            }
        };

        public ICommand ExitApplicationCommand => new DelegateCommand
        {
         CommandAction = () =>
                {
                    
                    Application.Current.Shutdown();
                }
        };

        /// <summary>
        /// The theme switches only when no main window is open; otherwise the user is told to close
        /// the window first.
        /// </summary>
        public ICommand ChangeThemeCommand => new DelegateCommand
        {
            CommandAction = () =>
                {
                    if(Application.Current.MainWindow == null)
                    {
                        App.ThemeChanger.NextTheme();
                        MessageBox.Show("Тема оформления была изменена");
                    }
                    else
                    {
                        MessageBox.Show("Для смены темы закройте окно");
                    }  
                }
        };

        public ICommand GetTestInfoCommand => new DelegateCommand
        {
            CommandAction = () =>
            {
            }
        };
        

        /// <summary>
        /// The hint is recomputed on each read from the inverted mode flag.
        /// </summary>
        public string TrayHint
        {
            get
            {
                return TitleService.GetTrayHint(!_enableService);
            }
        }

        public bool EnableService
        {
            get { return _enableService; }
        }

        #region InitUnhandledExceptions

        /// <summary>
        /// The handlers cover three sources: exceptions on the WPF dispatcher thread, unhandled
        /// exceptions on any other thread, and faulted tasks whose exceptions were never observed.
        /// </summary>
        private void InitUnhandledExceptions()
        {
            Application.Current.DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private void TaskScheduler_UnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            ShowException(e.Exception, "Ошибка (TaskScheduler_UnobservedTaskException)");
            // Marking the exception observed keeps the runtime's unobserved-task escalation policy
            // from applying.
            e.SetObserved();
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject may be a non-Exception object; such objects are ignored.
            Exception exception = e.ExceptionObject as Exception;
            if(exception == null)
            {
                return;
            }
            
            // This event cannot cancel process termination; after ShowException, the message is
            // shown a second time in its own box.
            ShowException(exception, "Ошибка (CurrentDomain_UnhandledException)");
            MessageBox.Show(exception.Message, "Ошибка (CurrentDomain_UnhandledException)", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        private void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            ShowException(e.Exception, "Ошибка (Current_DispatcherUnhandledException)");
            // Setting Handled to true keeps the application running after the error is shown and
            // logged.
            e.Handled = true;
        }

        /// <summary>
        /// The message box is modal, so the four log entries are written only after the user closes
        /// it; the dashed line separates reports in the log.
        /// </summary>
        private void ShowException(Exception e, string caption)
        {
            MessageBox.Show(e.Message, caption, MessageBoxButton.OK, MessageBoxImage.Hand);

            SingletonBase<LogService>.Instance.WriteError(caption);
            SingletonBase<LogService>.Instance.WriteError(e.Message);
            SingletonBase<LogService>.Instance.WriteError(e.StackTrace);
            SingletonBase<LogService>.Instance.WriteError("----------------------------------------------");
        }

        #endregion


        public static string PublicDocsTmpFolder
        {
            get
            {
                // TrimEnd avoids a double backslash before the fixed subfolder; the folder itself
                // is not created here.
                return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments).TrimEnd('\\') + @"\AlvaVio\Temp";
            }
        }
    }
}
