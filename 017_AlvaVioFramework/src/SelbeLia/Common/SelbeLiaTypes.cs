/*
 * Keeps a process-wide, lazily filled cache of SelbeLia type descriptors, each looked up by a
 * fixed string key in TypesManager.Instance. Each public getter first calls Init, which subscribes
 * once to the manager's Unload event. The getter then returns its private static field and fetches
 * it from the manager only while that field is null. When Unload fires, Instance_Unload clears the
 * flag and uses reflection to null every private static field whose type derives from TypeBase, so
 * the next getter call subscribes again and repeats the lookup. Item types come from GetItemType,
 * project types from GetProjectType and templates from GetProjectTemplate.
 */
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.SelbeLia.Common
{
    /// <summary>
    /// Представляет статический набор типов системы SelbeLia
    /// </summary>
    public class SelbeLiaTypes
    {
        #region Поля

        /// <summary>
        /// Guards the single Unload subscription. It is a bool, so the reflection sweep in
        /// Instance_Unload, which matches only TypeBase-derived fields, never touches it;
        /// Instance_Unload resets it by hand instead.
        /// </summary>
        private static bool _inited;
        /// <summary>
        /// The cache slots below stay null until their getter runs. A null means either not yet
        /// looked up or cleared by an unload, and every getter treats both cases the same way.
        /// </summary>
        private static ItemType _object;
        private static ItemType _controller;
        private static ItemType _ioModule;
        /// <summary>
        /// Declared as ProjectType because its getter fills it from GetProjectType rather than
        /// GetItemType.
        /// </summary>
        private static ProjectType _generalProject;
        /// <summary>
        /// Holds a template returned by GetProjectTemplate, not a ProjectType, even though it sits
        /// among the project fields; GeneralHMIProject fills it.
        /// </summary>
        private static ProjectTemplateType _generalHMIProjectTemplate;
        private static ProjectType _panelHMIProject;
        private static ProjectType _libraryProject;
        private static ItemType _protocol;
        private static ItemType _сhannel;
        private static ItemType _externalChannel;
        private static ItemType _systemSetting;
        private static ItemType _tag;
        private static ItemType _objectOrTagBase;
        private static ItemType _objectInstance;
        private static ItemType _selbeLiaExternalLibrary;

        /// <summary>
        /// PanelHMIView
        /// </summary>
        private static ItemType _panelHMIViewsRoot;
        private static ItemType _panelHMIView;
        private static ItemType _panelHMIRootView;
        private static ItemType _panelHMIObjectUsage;

        /// <summary>
        /// Папка ресурсов
        /// </summary>
        private static ItemType _resources;

        /// <summary>
        /// A new cache field must have a declared type assignable to TypeBase, otherwise the filter
        /// in Instance_Unload skips it and the field keeps the descriptor from before the unload.
        /// </summary>
        private static ProjectTemplateType _generalProjectTemplate;
        private static ItemType _archive;
        private static ItemType _systemRequest;
        private static ItemType _ioModuleType;
        private static ItemType _сhannelTemplate;
        private static ItemType _сhannelGroup;
        private static ItemType _channelSettingsTemplate;
        private static ItemType _channelSettings;
        private static ItemType _protocolType;
        private static ItemType _IOPort;
        private static ItemType _controllerParameters;
        private static ItemType _visualGroup;
        private static ItemType _scaleVar;
        private static ItemType _tagBase;
        private static ProjectType _HMIProject;
        private static ProjectType _libraryHMIProject;
        private static ItemType _eventsArchive;

        #endregion

        /// <summary>
        /// Every getter calls this before reading its field, so the Unload handler is attached
        /// before any value can be cached; a value cached without that subscription would survive
        /// an unload.
        /// </summary>
        private static void Init()
        {
            // After the first call this is a cheap no-op. For example, ten getter reads between
            // two unloads attach the handler only once, so Instance_Unload runs once per Unload
            // event.
            if (!_inited)
            {
                _inited = true;
                // The handler detaches itself when it runs, so the next Init after an unload
                // attaches a fresh single handler instead of stacking a second one.
                TypesManager.Instance.Unload += Instance_Unload;
            }
        }

        /// <summary>
        /// Handles the manager's Unload event by returning the class to its starting state, so
        /// types loaded afterwards are fetched again instead of reusing descriptors from the
        /// unloaded set.
        /// </summary>
        private static void Instance_Unload(object sender, System.EventArgs e)
        {
            // Cleared first so the next getter call goes through the subscription branch of Init
            // again.
            _inited = false;
            // Pairs with the += in Init; without this, the next Init would add a second copy and
            // this handler would run twice per unload.
            TypesManager.Instance.Unload -= Instance_Unload;
            // Reflection finds the cache fields by kind instead of by name, so a newly added
            // private static cache field is cleared without editing this method. These binding
            // flags do not match public or instance fields.
            FieldInfo[] fInfo = typeof(SelbeLiaTypes).GetFields(BindingFlags.NonPublic | BindingFlags.Static);
            // Keeps only fields whose declared type is TypeBase or assignable to it. That excludes
            // _inited, which is why it is reset explicitly above.
            foreach (FieldInfo fi in fInfo.Where(fi => typeof(TypeBase).IsAssignableFrom(fi.FieldType)))
            {
                // The instance argument is null because the fields are static. Once a field is
                // nulled, its getter's null check passes again and the next read queries
                // TypesManager anew.
                fi.SetValue(null, null);
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.Object
        /// </summary>
        public static ItemType Object
        {
            get
            {
                // Once the field is cached, a read costs only the Init flag check and a null
                // check; only the first read after startup or after an unload calls TypesManager.
                Init();
                // If GetItemType gives null for this key, nothing is cached, and every later read
                // repeats the lookup until it yields a value.
                if (_object == null)
                {
                    // The key must match the name registered with TypesManager exactly; a mistyped
                    // key is not caught at compile time.
                    _object = TypesManager.Instance.GetItemType("SelbeLia.Object");
                }
                return _object;
            }
        }

        /// <summary>
        /// Получает ItemType объектов, которые можно использовать для объявления переменных (тегов)
        /// </summary>
        public static ItemType ObjectOrTagBase
        {
            get
            {
                Init();
                if (_objectOrTagBase == null)
                {
                    // Each getter owns exactly one field and one key, so changing this key affects
                    // only this property and not Object or TagBase.
                    _objectOrTagBase = TypesManager.Instance.GetItemType("SelbeLia.ObjectOrTagBase");
                }
                return _objectOrTagBase;
            }
        }

        /// <summary>
        /// Получает ItemType создаваемого экземпляра объекта или функционального блока
        /// </summary>
        public static ItemType ObjectInstance
        {
            get
            {
                Init();
                if (_objectInstance == null)
                {
                    _objectInstance = TypesManager.Instance.GetItemType("SelbeLia.ObjectInstance");
                }
                return _objectInstance;
            }
        }

        /// <summary>
        /// Получает ItemType  SelbeLia.TagBase
        /// </summary>
        public static ItemType TagBase
        {
            get
            {
                Init();
                // The ?? form behaves like the if-null pattern used elsewhere: the lookup and
                // assignment run only while _tagBase is null, and the assigned value is what gets
                // returned.
                return _tagBase ??
                       (_tagBase = TypesManager.Instance.GetItemType("SelbeLia.TagBase"));
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.Controller
        /// </summary>
        public static ItemType Controller
        {
            get
            {
                Init();
                if (_controller == null)
                {
                    _controller = TypesManager.Instance.GetItemType("SelbeLia.System.Controller");
                }
                return _controller;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.IOModule
        /// </summary>
        public static ItemType IOModule
        {
            get
            {
                Init();
                if (_ioModule == null)
                {
                    // IOModule and IOModuleType use distinct keys and distinct fields, so reading
                    // one never fills the other.
                    _ioModule = TypesManager.Instance.GetItemType("SelbeLia.System.IOModule");
                }
                return _ioModule;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.IOModuleType
        /// </summary>
        public static ItemType IOModuleType
        {
            get
            {
                Init();
                if (_ioModuleType == null)
                {
                    _ioModuleType = TypesManager.Instance.GetItemType("SelbeLia.System.IOModuleType");
                }
                return _ioModuleType;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.Request
        /// </summary>
        public static ItemType SystemRequest
        {
            get
            {
                Init();
                if (_systemRequest == null)
                {
                    // The call wraps across lines but passes the same full key literal as the
                    // single-line form.
                    _systemRequest = TypesManager.Instance.GetItemType(
                        "SelbeLia.System.Request");
                }
                return _systemRequest;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.Setting
        /// </summary>
        public static ItemType SystemSetting
        {
            get
            {
                Init();
                if (_systemSetting == null)
                {
                    _systemSetting = TypesManager.Instance.GetItemType(
                        "SelbeLia.System.Setting");
                }
                return _systemSetting;
            }
        }

        /// <summary>
        /// Возвращает ItemType проекта SelbeLia.GeneralProject
        /// </summary>
        public static ProjectType GeneralProject
        {
            get
            {
                Init();
                if (_generalProject == null)
                {
                    // The key goes to GetProjectType, which matches the field's ProjectType
                    // declaration, rather than to GetItemType.
                    _generalProject = TypesManager.Instance.GetProjectType
                        ("SelbeLia.GeneralProject");
                }
                return _generalProject;
            }
        }

        /// <summary>
        /// Возвращает ItemType проекта SelbeLia.PanelHMI.Project
        /// </summary>
        public static ProjectType PanelHMIProject
        {
            get
            {
                Init();
                if (_panelHMIProject == null)
                {
                    // PanelHMIProject, HMIProject and LibraryHMIProject are three separate
                    // ProjectType keys with separate fields, so fetching one does not affect the
                    // others.
                    _panelHMIProject = TypesManager.Instance.GetProjectType
                        ("SelbeLia.PanelHMI.Project");
                }
                return _panelHMIProject;
            }
        }

        /// <summary>
        /// Возвращает ItemType проекта SelbeLia.Project.HMI
        /// </summary>
        public static ProjectType HMIProject
        {
            get
            {
                Init();
                if (_HMIProject == null)
                {
                    _HMIProject = TypesManager.Instance.GetProjectType("SelbeLia.Project.HMI");
                }
                return _HMIProject;
            }
        }

        /// <summary>
        /// Возвращает ItemType проекта SelbeLia.LibraryProject
        /// </summary>
        public static ProjectType LibraryProject
        {
            get
            {
                Init();
                if (_libraryProject == null)
                {
                    _libraryProject = TypesManager.Instance.GetProjectType
                        ("SelbeLia.LibraryProject");
                }
                return _libraryProject;
            }
        }

        /// <summary>
        /// Возвращает ItemType проекта SelbeLia.Library.HMI
        /// </summary>
        public static ProjectType LibraryHMIProject
        {
            get
            {
                Init();
                if (_libraryHMIProject == null)
                {
                    _libraryHMIProject = TypesManager.Instance.GetProjectType
                        ("SelbeLia.Library.HMI");
                }
                return _libraryHMIProject;
            }
        }

        /// <summary>
        /// Возвращает ProjectTemplateType проекта SelbeLia.Project.GeneralProject
        /// </summary>
        public static ProjectTemplateType GeneralProjectTemplate
        {
            get
            {
                Init();
                if (_generalProjectTemplate == null)
                {
                    // The key "SelbeLia.Project.GeneralProject" differs from the
                    // "SelbeLia.GeneralProject" key used by GeneralProject, and it goes through
                    // GetProjectTemplate, so the two properties cache different objects.
                    _generalProjectTemplate = TypesManager.Instance.GetProjectTemplate
                        ("SelbeLia.Project.GeneralProject");
                }
                return _generalProjectTemplate;
            }
        }

        /// <summary>
        /// Возвращает ItemType Внешней библиотеки
        /// </summary>
        public static ItemType SelbeLiaExternalLibrary
        {
            get
            {
                Init();
                if (_selbeLiaExternalLibrary == null)
                {
                    // While _selbeLiaExternalLibrary is non-null, each later read returns the same
                    // reference without querying TypesManager.
                    _selbeLiaExternalLibrary = TypesManager.Instance.GetItemType(
                        "SelbeLia.ExternalLibrary");
                }
                return _selbeLiaExternalLibrary;
            }
        }

        #region HMI

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.Protocol
        /// </summary>
        public static ItemType Protocol
        {
            get
            {
                Init();
                if (_protocol == null)
                {
                    // Protocol and ProtocolType use separate keys and fields; the ProtocolType
                    // getter below does not reuse this value.
                    _protocol = TypesManager.Instance.GetItemType("SelbeLia.System.Protocol");
                }
                return _protocol;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.IOPort
        /// </summary>
        public static ItemType LegacyIOPort
        {
            // The property name and its backing field _IOPort differ. The registry key
            // "SelbeLia.System.IOPort" is what decides the type.
            get
            {
                Init();
                if (_IOPort == null)
                {
                    _IOPort = TypesManager.Instance.GetItemType("SelbeLia.System.IOPort");
                }
                return _IOPort;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.ProtocolType
        /// </summary>
        public static ItemType ProtocolType
        {
            get
            {
                Init();
                if (_protocolType == null)
                {
                    _protocolType = TypesManager.Instance.GetItemType("SelbeLia.System.ProtocolType");
                }
                return _protocolType;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.Channel
        /// </summary>
        public static ItemType Channel
        {
            get
            {
                Init();
                if (_сhannel == null)
                {
                    _сhannel = TypesManager.Instance.GetItemType("SelbeLia.System.Channel");
                }
                return _сhannel;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.ExternalChannel
        /// </summary>
        public static ItemType ExternalChannel
        {
            get
            {
                Init();
                if (_externalChannel == null)
                {
                    // Channel and ExternalChannel are looked up under separate keys, so code that
                    // needs both must read both properties.
                    _externalChannel = TypesManager.Instance.GetItemType
                        ("SelbeLia.System.ExternalChannel");
                }
                return _externalChannel;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.ChannelTemplate
        /// </summary>
        public static ItemType ChannelTemplate
        {
            get
            {
                Init();
                if (_сhannelTemplate == null)
                {
                    _сhannelTemplate = TypesManager.Instance.GetItemType
                        ("SelbeLia.System.ChannelTemplate");
                }
                return _сhannelTemplate;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.ChannelGroup
        /// </summary>
        public static ItemType ChannelGroup
        {
            get
            {
                Init();
                if (_сhannelGroup == null)
                {
                    _сhannelGroup = TypesManager.Instance.GetItemType("SelbeLia.System.ChannelGroup");
                }
                return _сhannelGroup;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.ChannelSettings
        /// </summary>
        public static ItemType ChannelSettings
        {
            get
            {
                Init();
                if (_channelSettings == null)
                {
                    // ChannelSettings and ChannelSettingsTemplate are separate descriptors, each
                    // with its own field and key.
                    _channelSettings = TypesManager.Instance.GetItemType
                        ("SelbeLia.System.ChannelSettings");
                }
                return _channelSettings;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.ChannelSettingsTemplate
        /// </summary>
        public static ItemType ChannelSettingsTemplate
        {
            get
            {
                Init();
                if (_channelSettingsTemplate == null)
                {
                    _channelSettingsTemplate = TypesManager.Instance.GetItemType
                        ("SelbeLia.System.ChannelSettingsTemplate");
                }
                return _channelSettingsTemplate;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.Tag
        /// </summary>
        public static ItemType Tag
        {
            get
            {
                Init();
                if (_tag == null)
                {
                    // Tag is distinct from TagBase and ObjectOrTagBase; each of the three
                    // properties resolves its own key independently.
                    _tag = TypesManager.Instance.GetItemType("SelbeLia.Tag");
                }
                return _tag;
            }
        }

        /// <summary>
        /// Получает ItemType SelbeLia.PanelHMI.ViewsRoot
        /// </summary>
        public static ItemType PanelHMIViewsRoot
        {
            get
            {
                Init();
                if (_panelHMIViewsRoot == null)
                {
                    // The four PanelHMI item getters share the SelbeLia.PanelHMI key prefix but
                    // cache separately, so after an unload each one is fetched again only when it
                    // is next read.
                    _panelHMIViewsRoot = TypesManager.Instance.GetItemType
                        ("SelbeLia.PanelHMI.ViewsRoot");
                }
                return _panelHMIViewsRoot;
            }
        }

        /// <summary>
        /// Получает ItemType SelbeLia.PanelHMI.View
        /// </summary>
        public static ItemType PanelHMIView
        {
            get
            {
                Init();
                if (_panelHMIView == null)
                {
                    _panelHMIView = TypesManager.Instance.GetItemType("SelbeLia.PanelHMI.View");
                }
                return _panelHMIView;
            }
        }

        /// <summary>
        /// Получает ItemType SelbeLia.PanelHMI.RootView
        /// </summary>
        public static ItemType PanelHMIRootView
        {
            get
            {
                Init();
                if (_panelHMIRootView == null)
                {
                    _panelHMIRootView = TypesManager.Instance.GetItemType(
                        "SelbeLia.PanelHMI.RootView");
                }
                return _panelHMIRootView;
            }
        }

        /// <summary>
        /// Получает ItemType SelbeLia.PanelHMI.ObjectUsage
        /// </summary>
        public static ItemType PanelHMIObjectUsage
        {
            get
            {
                Init();
                // This compact ?? form does the lookup only while the field is null, and stores
                // and returns the result in one expression.
                return _panelHMIObjectUsage ?? (_panelHMIObjectUsage = TypesManager.Instance.GetItemType(
                    "SelbeLia.PanelHMI.ObjectUsage"));
            }
        }

        /// <summary>
        /// Получает ItemType SelbeLia.Resources
        /// </summary>
        public static ItemType Resources
        {
            get
            {
                Init();
                if (_resources == null)
                {
                    _resources = TypesManager.Instance.GetItemType("SelbeLia.Resources");
                }
                return _resources;
            }
        }

        #endregion

        #region Архивы

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.Archive
        /// </summary>
        public static ItemType Archive
        {
            get
            {
                Init();
                if (_archive == null)
                {
                    // Archive and EventsArchive resolve different keys, so reading EventsArchive
                    // never fills _archive.
                    _archive = TypesManager.Instance.GetItemType("SelbeLia.System.Archive");
                }
                return _archive;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.EventsArchive
        /// </summary>
        public static ItemType EventsArchive
        {
            get
            {
                Init();
                return _eventsArchive ?? (_eventsArchive = TypesManager.Instance.GetItemType(
                    "SelbeLia.System.EventsArchive"));
            }
        }

        #endregion

        /// <summary>
        /// Despite the property name, this returns a project template,
        /// "SelbeLia.Project.HMI.Default", stored in _generalHMIProjectTemplate, not a
        /// ProjectType.
        /// </summary>
        public static ProjectTemplateType GeneralHMIProject
        {
            get
            {
                Init();
                if (_generalHMIProjectTemplate == null)
                {
                    // Compare HMIProject, whose key "SelbeLia.Project.HMI" yields a ProjectType;
                    // this key adds ".Default" and goes through GetProjectTemplate, so the two
                    // never share a cached value.
                    _generalHMIProjectTemplate = TypesManager.Instance.GetProjectTemplate
                        ("SelbeLia.Project.HMI.Default");
                }
                return _generalHMIProjectTemplate;
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.ControllerParameters
        /// </summary>
        public static ItemType ControllerParameters
        {
            get
            {
                Init();
                // The field stays null as long as the manager has no type for this key, and each
                // read repeats the lookup until one appears.
                return _controllerParameters ?? (_controllerParameters = TypesManager.Instance.GetItemType(
                    "SelbeLia.System.ControllerParameters"));
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.System.VisualizationGroup
        /// </summary>
        public static ItemType VisualGroup
        {
            get
            {
                Init();
                // The property is named VisualGroup, but the key
                // "SelbeLia.System.VisualizationGroup" decides what is returned.
                return _visualGroup ?? (_visualGroup = TypesManager.Instance.GetItemType(
                    "SelbeLia.System.VisualizationGroup"));
            }
        }

        /// <summary>
        /// Возвращает ItemType объекта SelbeLia.Scale.Var
        /// </summary>
        public static ItemType ScaleVar
        {
            get
            {
                Init();
                // Like every other cached entry, this one is nulled by Instance_Unload and fetched
                // again on its first read after the next Init.
                return _scaleVar ?? (_scaleVar = TypesManager.Instance.GetItemType(
                    "SelbeLia.Scale.Var"));
            }
        }
    }
}
