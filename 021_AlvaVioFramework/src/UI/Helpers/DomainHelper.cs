using System;
using System.Linq;
using System.Threading;
using System.Windows;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.ProjectDialog;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.UI.Services;
using AlvaVio.Framework.UI.Settings;
using AlvaVio.Framework.UI.Splashes;
using AlvaVio.Library;

namespace AlvaVio.Framework.UI.Helpers
{
    /// <summary>
    /// Запуск приложения редактора проекта. Первое приложение работает в домене процесса; каждое
    /// следующее (новый проект при уже открытом) - в своём домене приложения на своём STA-потоке,
    /// так как приложение WPF создаётся один раз на домен.
    /// </summary>
    public static class DomainHelper
    {
        private static int _domainCounter;

        /// <summary>
        /// Запускает редактор: журнал открывается, системные сервисы и реестр типов создаются, настройки редактора
        /// (Config\ProjectEditor.xml) и пользовательские настройки читаются, аргументы командной строки
        /// и конфигурация передаются в AppStatic, места хранения проектов заполняются, при
        /// showSplash на время загрузки показывается заставка, затем открывается главное окно и, если
        /// задан projInfo, в нём открывается проект, а ненайденный проект с типом (новый проект из окна с открытым
        /// проектом) создаётся. isDDMode передаётся ключом /DD в аргументах.
        /// </summary>
        public static void NewApplication(ProjectInfo projInfo, bool showSplash, string[] proArgs, string configuration = null,
            bool defaultDomain = true, bool isDDMode = false)
        {
            if (defaultDomain)
            {
                Run(projInfo?.ProjectName, projInfo?.ProjectLocation, projInfo?.ProjectConfiguration, projInfo?.TypeName,
                    projInfo?.StoreTypeName, showSplash, proArgs, configuration);
                return;
            }

            var setup = AppDomain.CurrentDomain.SetupInformation;
            var domain = AppDomain.CreateDomain("ProjectEditor" + Interlocked.Increment(ref _domainCounter), null, setup);
            var starter = (DomainStarter)domain.CreateInstanceAndUnwrap(typeof(DomainStarter).Assembly.FullName, typeof(DomainStarter).FullName);
            var thread = new Thread(() =>
            {
                try
                {
                    starter.Start(projInfo?.ProjectName, projInfo?.ProjectLocation, projInfo?.ProjectConfiguration, projInfo?.TypeName,
                        projInfo?.StoreTypeName, showSplash, proArgs, configuration);
                }
                finally
                {
                    AppDomain.Unload(domain);
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Проект по имени и каталогу (ключ /o) с типом хранилища, как в диалоге открытия: каталог сканируют
        /// хранилища всех типов
        /// </summary>
        public static ProjectInfo FindProject(string projectName, string projectLocation)
        {
            ProjectInfo info = null;
            foreach (var storeType in TypesManager.Instance.StoreTypes)
                using (var store = (StoreInstance)storeType.CreateInstance())
                    info = info ?? store.StoreService.ScanExistingProjects(projectLocation).FirstOrDefault(found => found.ProjectName == projectName);
            return info ?? new ProjectInfo(projectName, projectLocation);
        }

        /// <summary>
        /// Работа приложения в текущем домене: до закрытия главного окна
        /// </summary>
        private static void Run(string projectName, string projectLocation, string projectConfiguration, string typeName,
            string storeTypeName, bool showSplash, string[] proArgs, string configuration)
        {
            // журнал редактора (sys_log), который копирует отчёт об ошибках
            ApplicationHlp.Initialize();
            SystemServices.Init();
            // сервисы интерфейса и диалогов проекта, которые ищут сервисы проектов
            SystemServices.Instance.AddService(typeof(IUIService), new UIService(System.Windows.Threading.Dispatcher.CurrentDispatcher));
            SystemServices.Instance.AddService(typeof(IProjectDialogService), new ProjectDialogService());
            TypesManager.InitInstance(new[] { PathUtils.GetAssemblyDirectory(typeof(TypesManager)) });
            if (AppStatic.Instance.Settings == null)
            {
                AppStatic.Instance.Settings = AppStatic.LoadSettings(TypesManager.ResolvePath(AppStatic.SettingsFile));
            }
            // хранилища редактора - перечисленные в его настройках (диалоги и поиск проектов спрашивают только их)
            TypesManager.StoreTypesFilter = AppStatic.Instance.Settings.Stores;
            AppStatic.Args = proArgs;
            if (!string.IsNullOrEmpty(configuration))
            {
                AppStatic.Instance.SelectedConfig = configuration;
            }
            AppStatic.InitStores();
            ProjectHelper.OpenProjectEditorUserSettings(AppStatic.Instance.UserSettingsFolder, TypesManager.Instance.ConfigName);

            SplashWindow splash = null;
            if (showSplash)
            {
                splash = new SplashWindow { State = "Загрузка..." };
                splash.Show();
            }

            var app = new ProjectEditorApp();
            var window = ProjectHelper.CreateNewProjectEditorWindow(null);
            try
            {
                if (!string.IsNullOrEmpty(projectName))
                {
                    var info = FindProject(projectName, projectLocation);
                    if (!string.IsNullOrEmpty(projectConfiguration))
                    {
                        info.ProjectConfiguration = projectConfiguration;
                    }
                    if (info.StoreType == null && typeName != null)
                    {
                        // новый проект, заказанный окном с открытым проектом: создаётся в этом окне в выбранном
                        // хранилище, как в окне без проекта
                        info.TypeName = typeName;
                        info.StoreTypeName = storeTypeName;
                        ProjectHelper.CreateNewProject(window, info, false);
                    }
                    else
                        ProjectHelper.OpenProject(window, info, false);
                }
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(false, ex);
            }
            finally
            {
                splash?.Close();
            }
            app.Run(window);
        }

        /// <summary>
        /// Запускает приложение в своём домене
        /// </summary>
        private class DomainStarter : MarshalByRefObject
        {
            public void Start(string projectName, string projectLocation, string projectConfiguration, string typeName,
                string storeTypeName, bool showSplash, string[] proArgs, string configuration)
            {
                Run(projectName, projectLocation, projectConfiguration, typeName, storeTypeName, showSplash, proArgs, configuration);
            }
        }
    }
}
