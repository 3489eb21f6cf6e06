/*
 * Prepares the Stimulsoft report library once per process: Initialize sets the license key, points
 * the library at its config and settings files, sets designer options, theme, error handling and
 * localization, and last registers the application's data sources while switching off most
 * built-in ones. The static IsInitialized flag is the only state guarding this sequence, and it is
 * set only after all four steps return, so repeated calls, such as from each ReportService
 * constructor, return at once.
 */
using System;
using System.IO;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Library.LanguageService;
using SelbeLia.Report.Common;
using SelbeLia.Report.Common.Adapters;
using SelbeLia.Report.Common.Databases;
using SelbeLia.Report.Common.Sources;
using Stimulsoft.Base;
using Stimulsoft.Base.Localization;
using Stimulsoft.Base.Services;
using Stimulsoft.Editor;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Wpf;

namespace SelbeLia.Report
{
    /// <summary>
    /// Инициализатор отчетов.
    /// </summary>
    public static class ReportInitializer
    {
        /// <summary>
        /// This relative folder is joined with both the working folder and the program folder; the
        /// program-folder copy holds the defaults and the working-folder copy is the settings file
        /// the library is pointed at.
        /// </summary>
        private const string ConfigFolderName = @"Config\Report";
        private const string ConfigFileName = @"DefaultReport." + "config";
        private const string SettingsFileName = @"DefaultReport." + "settings";
        /// <summary>
        /// This folder is relative to the executable directory and holds the ru.xml and en.xml
        /// files that SetLocalization picks between.
        /// </summary>
        private const string LocalizationFolderName = @"Localization\Report";

        /// <summary>
        /// Проверка состояния инициализации.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Базовый метод инициализации.
        /// </summary>
        public static void Initialize()
        {
            // Repeated calls return here; a step that throws leaves the flag false, so the next
            // call runs every step again, including adding the services a second time.
            if (IsInitialized)
                return;

            SetKey(); 
            // SetConfig runs before SetProperties, whose SetLocalization loads and saves
            // StiSettings, so the configuration paths are already assigned by then.
            SetConfig();
            SetProperties();
            SetServices();

            IsInitialized = true;
        }

        private static void SetServices()
        {
            // Список доступных источников данных.
            StiConfig.Services.Add(new ScadaProjectDatabase());
            StiConfig.Services.Add(new ScadaVariableAdapter());
            StiConfig.Services.Add(new ScadaArchiveAdapter());

            // Добавление источников данных.
            StiOptions.Services.DataSource.Add(new ScadaArchiveSource());
            StiOptions.Services.DataSource.Add(new ScadaVariableSource());

            // Отключение неиспользуемых и запрещенных сервисов.
            foreach (StiService adapter in StiConfig.Services.GetServices(typeof(StiDataAdapterService)))
            {
                // Keeps adapters derived from ScadaAdapterBase plus the virtual, CSV and cross-tab
                // adapters; every other registered data adapter is disabled, not removed.
                if (adapter is ScadaAdapterBase) continue;
                if (adapter is StiVirtualAdapterService) continue;
                if (adapter is StiCsvAdapterService) continue;
                if (adapter is StiCrossTabAdapterService) continue;
                adapter.ServiceEnabled = false;
            }

            foreach (StiDatabase database in StiConfig.Services.GetServices(typeof(StiDatabase)))
            {
                if (database is ScadaDatabaseBase) continue;
                // Databases are matched by ComponentId rather than by type; among the built-in
                // ones only the XML, JSON, text and CSV databases stay enabled.
                if (database.ComponentId == StiComponentId.StiXmlDatabase) continue;
                if (database.ComponentId == StiComponentId.StiJsonDatabase) continue;
                if (database.ComponentId == StiComponentId.StiTextDatabase) continue;
                if (database.ComponentId == StiComponentId.StiCsvDatabase) continue;
                database.ServiceEnabled = false;
            }
        }

        private static void SetConfig()
        {
            try
            {
                // Конфигурационные файлы.
                var appConfigFolder = Path.Combine(ApplicationHlp.WorkingFolder, ConfigFolderName);
                var systemConfigFolder = Path.Combine(ApplicationHlp.ProgramFolder, ConfigFolderName);
                var appConfigPath = Path.Combine(appConfigFolder, SettingsFileName);
                var systemConfigPath = Path.Combine(systemConfigFolder, SettingsFileName);

                // Переносим файл настроек из "ProgramFolder" в "WorkingFolder". 
                try
                {
                    // Если файла не существует, тогда копируем из ProgramFolder в WorkingFolder.
                    if (!Directory.Exists(appConfigFolder)) 
                        Directory.CreateDirectory(appConfigFolder);
                    // Copies only when the working copy is missing, so existing settings are never
                    // overwritten; if neither file exists nothing is copied and the path is still
                    // assigned below.
                    if (!File.Exists(appConfigPath) && File.Exists(systemConfigPath))
                        File.Copy(systemConfigPath, appConfigPath);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex);
                }

                // Устанавливаем свойства для STI и пути к файлам конфигурации.
                StiOptions.Configuration.DefaultReportConfigPath = Path.Combine(systemConfigFolder, ConfigFileName);
                // The config file is taken from the program folder, while the settings path is the
                // working-folder one prepared above.
                StiOptions.Configuration.DefaultReportSettingsPath = appConfigPath;
                FileHlp.RemoveReadonly(StiOptions.Configuration.DefaultReportConfigPath);
                FileHlp.RemoveReadonly(StiOptions.Configuration.DefaultReportSettingsPath);
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
        }

        private static void SetProperties()
        {
            StiOptions.Designer.DontSaveEditorConfig = true;
            StiOptions.Designer.DontSaveDesignerConfig = true;
            StiOptions.Designer.DontSaveDockingPanelsConfig = true;
            StiOptions.Designer.DontSaveFormsSettings = true;
            StiOptions.Designer.DontAskSaveReport = true;
            
            StiOptions.Designer.HtmlPreviewReportVisible = false;

            StiOptions.Appearance.ShowFormsHelp = false;
            StiOptions.Appearance.ShowTooltipsHelp = false;

            // Hides help, about, localization, close and exit entries; the report language is
            // driven by the application's LanguageService instead.
            StiOptions.Designer.Ribbon.ShowHelp = false;
            StiOptions.Designer.Ribbon.ShowAbout = false;
            StiOptions.Designer.Ribbon.ShowLocalizationMenu = false;

            StiOptions.Designer.Ribbon.ShowMainMenuClose = false;
            StiOptions.Designer.Ribbon.ShowMainMenuExit = false;

            StiOptions.Designer.MainMenu.ShowSelectLanguage = false;
            StiOptions.Designer.MainMenu.ShowFileExit = false;
            StiOptions.Designer.MainMenu.ShowHelp = false;
            StiOptions.Designer.MainMenu.ShowHelpAboutProgramm = false;
            StiOptions.Designer.MainMenu.ShowHelpFaqPage = false;
            StiOptions.Designer.MainMenu.ShowHelpProductHomePage = false;
            StiOptions.Designer.MainMenu.ShowHelpSupport = false;

            StiOptions.Wpf.CurrentTheme = StiOptions.Wpf.Themes.Office2013Theme;
            StiThemesHelper.SetOffice2013ThemeInfo(
                theme: StiOffice2013Theme.Custom,
                themeStyle: StiOffice2013ThemeStyle.White
            );

            // Errors notify the user, and exceptions are handed to ScadaExceptionProvider, which
            // writes them to the trace log.
            ErrorHandler.ErrorBehavior = ErrorBehavior.NotifyUser;
            StiExceptionProvider.CustomExceptionProvider = new ScadaExceptionProvider();

            StiLocalization.DirectoryLocalization = Path.Combine(PathUtils.ExecutableDirectory, LocalizationFolderName);
            SetLocalization();

            // Never unsubscribed; this handler keeps report localization in step with each
            // application language change.
            LanguageService.LanguageChanged += (sender, e) =>
            {
                SetLocalization();
            };
        }

        private static void SetLocalization()
        {
            // Only two languages are distinguished: Russian gets ru.xml, and any other application
            // language gets en.xml.
            StiLocalization.Localization = ReportHlp.CurrentLanguageScadaIsRussian ? "ru.xml" : "en.xml";
            // Loading before Set keeps the other stored settings in the set that Save writes back,
            // alongside the two localization entries.
            StiSettings.Load();
            StiSettings.Set("Localization", "FileName", StiLocalization.Localization);
            StiSettings.Set("Localization", "DirectoryLocalization", StiLocalization.DirectoryLocalization);
            StiSettings.Save();
        }

        private static void SetKey()
        {
            StiLicense.Key = @"YOUR_STIMULSOFT_LICENSE_KEY";
        }
    }
}
