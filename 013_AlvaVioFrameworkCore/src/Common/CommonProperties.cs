/*
 * Collects process-wide static lookups for property and store types, along with a set of static
 * settings. Property types are obtained by name in two ways. CommonProperties.Init fills public
 * fields from the manager it is given, while the lazy properties of CacheProperties and
 * CommonProperties fetch from TypesManager.Instance on first read. Each lazy class subscribes to
 * the manager's Unload event on first access; when the event fires, the handler unsubscribes and
 * nulls its private TypeBase-assignable fields, so the next read fetches from the manager that is
 * then current. CommonSettings holds values with fixed defaults, and one of them asks the user
 * through the UI service when first needed.
 */
using System;
using System.Linq;
using System.Reflection;
using AlvaVio.Framework.Core.DataModel.Types;

namespace AlvaVio.Framework.Core.Common
{
    /// <summary>
    /// Lazily caches three property types, and each getter calls Init first so that a later Unload
    /// can clear the caches.
    /// </summary>
    public class CacheProperties
    {
        /// <summary>
        /// True while subscribed to Unload; it keeps the handler from being added twice.
        /// </summary>
        private static bool _inited;
        private static void Init()
        {
            if (!_inited)
            {
                // The flag is set before subscribing, so later getter calls skip the subscription
                // until InstanceUnload clears the flag.
                _inited = true;
                TypesManager.Instance.Unload += InstanceUnload;
            }
        }

        /// <summary>
        /// Returns the class to its first-use state: it clears the flag so the next getter
        /// subscribes again, detaches itself, and then nulls each private static field assignable
        /// to TypeBase. The bool flag does not match that filter.
        /// </summary>
        private static void InstanceUnload(object sender, EventArgs e)
        {
            _inited = false;
            TypesManager.Instance.Unload -= InstanceUnload;
            foreach (var field in
                    from field in typeof(CacheProperties).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                    where typeof(TypeBase).IsAssignableFrom(field.FieldType) select field)
            {
                field.SetValue(null, null);
            }
        }
        
        private static PropertyType _imageCache;
        public static PropertyType ImageCache
        {
            get
            {
                Init();
                // For example, the first read after a load calls GetPropertyType("ImageCache") and
                // stores the result, and later reads return the stored field; after Unload the
                // field is null again and the next read repeats the lookup.
                if (_imageCache == null)
                {
                    _imageCache = TypesManager.Instance.GetPropertyType("ImageCache");
                }
                return _imageCache;
            }
        }

        private static PropertyType _paramValues;
        public static PropertyType ParamValues
        {
            get
            {
                Init();
                if (_paramValues == null)
                {
                    _paramValues = TypesManager.Instance.GetPropertyType("ParamValues");
                }
                return _paramValues;
            }
        }

        private static PropertyType _controlParamValues;
        public static PropertyType ControlParamValues
        {
            get
            {
                Init();
                if (_controlParamValues == null)
                {
                    _controlParamValues = TypesManager.Instance.GetPropertyType("ControlParamValues");
                }
                return _controlParamValues;
            }
        }

    }

    /// <summary>
    /// Holds reference-name string constants; DefaultTheme's value is "Default", not its member
    /// name.
    /// </summary>
    public class CommonRefNames
    {
        public const string ValuesList = "ValuesList";
        public const string DefaultTheme = "Default";
    }

    /// <summary>
    /// Holds static settings, most of them plain get/set wrappers over a static field whose
    /// initializer gives the default.
    /// </summary>
    public class CommonSettings
    {
        #region BackgroundCheck
        /// <summary>
        /// The getter always reads false, and the setter stores nothing.
        /// </summary>
        public static bool BackgroundCheck
        {
            get { return false; }
            set { }
        }
        #endregion

        #region SyncTrees
        /// <summary>
        /// This is an auto-property whose default is false.
        /// </summary>
        public static bool SyncTrees { get; set; }
        #endregion

        #region IsDebugProfile
        /// <summary>
        /// Defaults: IsDebugProfile, DisableControllerAuthorization, SimpleProperties, BrowserLog
        /// and UsePaletteCache start true, while WrapFuncAsFB and GenerateNewHMI start false.
        /// </summary>
        private static bool _isDebugProfile = true;
        public static bool IsDebugProfile
        {
            get { return _isDebugProfile; }
            set { _isDebugProfile = value; }
        }
        #endregion

        #region WrapFuncAsFB
        private static bool _wrapFuncAsFB = false;
        public static bool WrapFuncAsFB
        {
            get { return _wrapFuncAsFB; }
            set { _wrapFuncAsFB = value; }
        }
        #endregion

        #region DisableControllerAuthorization
        private static bool _disableControllerAuthorization = true;
        public static bool DisableControllerAuthorization
        {
            get { return _disableControllerAuthorization; }
            set{ _disableControllerAuthorization = value; }
        }
        #endregion

        #region SimpleProperties
        private static bool _simpleProperties = true;
        public static bool SimpleProperties
        {
            get { return _simpleProperties; }
            set { _simpleProperties = value; }
        }
        #endregion

        #region RemotePassword
        /// <summary>
        /// The value is stored exactly as given in a static string and is null until assigned.
        /// </summary>
        private static string _remotePassword;
        public static string RemotePassword
        {
            get { return _remotePassword; }
            set { _remotePassword = value; }
        }
        #endregion

        #region ClientFullScreen
        private static bool _сlientFullScreen;        
        public static bool ClientFullScreen
        {
            get { return _сlientFullScreen; }
            set { _сlientFullScreen = value; }
        }
        #endregion

        #region PathToBrowser
        private static string _pathToBrowser;
        public static string PathToBrowser
        {
            get { return _pathToBrowser; }
            set { _pathToBrowser = value; ; }
        }
        #endregion

        #region BrowserLog
        private static bool _browserLog = true;
        public static bool BrowserLog
        {
            get { return _browserLog; }
            set { _browserLog = value; ; }
        }
        #endregion

        #region UseOwnClient
        /// <summary>
        /// This is a public tri-state cache: null means no decision yet, so the getter asks the
        /// user, and other code can also write the field directly.
        /// </summary>
        public static bool? _useOwnClient = null;
        public static bool UseOwnClient
        {
            get
            {
                // While no value is stored, the getter asks through IUIService if one is
                // registered. The answer is kept only when the user chooses to remember it;
                // otherwise the next read asks again. For example, answering true without remember
                // returns true and leaves the field null.
                if (!_useOwnClient.HasValue)
                {
                    var uiService = Services.System.SystemServices.Instance.GetService<Services.Project.IUIService>();
                    if (uiService != null)
                    {
                        bool remember;
                        var result = uiService.AskUser(AlvaVio.Framework.Core.Properties.Resources.AskUseOwnClient, out remember);
                        if (remember)
                        {
                            _useOwnClient = result;
                        }
                        return result;
                    }
                }
                // This is reached when a value is stored, or when no value is stored and no
                // IUIService is registered; in the second case, reading Value on the empty bool?
                // throws InvalidOperationException.
                return _useOwnClient.Value;
            }
            set
            {
                // Assigning through the property fixes the answer and stops the getter from
                // prompting.
                _useOwnClient = value;
            }
        }
        #endregion

        #region UsePaletteCache
        private static bool _usePaletteCache = true;
        public static bool UsePaletteCache
        {
            get { return _usePaletteCache; }
            set { _usePaletteCache = value; }
        }
        #endregion

        #region GenerateNewHMI
        private static bool _generateNewHMI = false;
        public static bool GenerateNewHMI
        {
            get { return _generateNewHMI; }
            set { _generateNewHMI = value; }
        }
        #endregion


        #region IsLibrariesRefreshing
        /// <summary>
        /// This is a public mutable field with no accessor logic, and it defaults to false.
        /// </summary>
        public static bool IsLibrariesRefreshing;
        #endregion
        
        public CommonSettings()
        {
            BackgroundCheck = true;
        }
    }

    /// <summary>
    /// XMLFileStore is assigned by Init, while FirebirdStore is fetched from TypesManager.Instance
    /// on first read.
    /// </summary>
    public static class CommonStores
    {
        public static StoreType XMLFileStore;

        private static StoreType _firebirdStore;
        public static StoreType FirebirdStore
        {
            get
            {
                // This cache is reset only by Init; no Unload handler clears it.
                if (_firebirdStore == null)
                {
                    _firebirdStore = TypesManager.Instance.GetStoreType("FirebirdStore");
                }
                return _firebirdStore;
            }
        }

        internal static void Init(TypesManager typesManager)
        {
            // Clearing the cache makes the next FirebirdStore read fetch again; the lookup key for
            // XMLFileStore is "XmlFileStore", which differs in case from the field name.
            _firebirdStore = null;
            XMLFileStore = typesManager.GetStoreType("XmlFileStore");
        }
    }

    /// <summary>
    /// Holds property types: Init sets the public fields from the manager it is given, and the
    /// private fields are lazy caches that are reset on Unload.
    /// </summary>
    public class CommonProperties
    {
        #region Property Types

        public static PropertyType DisplayName;
        public static PropertyType RefName;
        public static PropertyType Comment;
        public static PropertyType FullName;
        public static PropertyType ExtendedDisplayName;
        public static PropertyType DefId;

        public static PropertyType SiblingIndex;
        public static PropertyType SiblingOrder;
        public static PropertyType ItemType;
        public static PropertyType SubTypeName;
        public static PropertyType ThemeTypeName;
        public static PropertyType Dialog;
        public static PropertyType Tag;
        public static PropertyType CompareType;
        public static PropertyType Icon;
        public static PropertyType Resource;
        public static PropertyType OriginId;
        public static PropertyType Id;

        public static PropertyType ProjectVersion;
        public static PropertyType ProgramVersion;
        public static PropertyType RequiredProjectVersion;
        public static PropertyType ProjectName;
        public static PropertyType ConfigVersion;
        public static PropertyType NonInheritable;

        public static PropertyType Theme;

        public static PropertyType Category;
        public static PropertyType ResourceWidth;
        public static PropertyType ResourceHeight;
        public static PropertyType IsSimpleProperty;
        public static PropertyType CompatibleProjectTypes;

        public static PropertyType InstanceTypeName;

        public static PropertyType RWAccessType;

        public static PropertyType HelpTopic;

        public static PropertyType IntData;
        public static PropertyType StringData;
        public static PropertyType BLOBData;

        /// <summary>
        /// _inited tracks the Unload subscription, and the private PropertyType fields after it are
        /// the lazy caches behind the properties below.
        /// </summary>
        private static bool _inited;        
        private static PropertyType _enableRight;
        private static PropertyType _disableRight;
        private static PropertyType _writeLogRight;
        private static PropertyType _confirmationRight;
        private static PropertyType _password;
        private static PropertyType _showAlways;
        private static PropertyType _requiredFeauture;
        private static PropertyType _visibleInPalette;
        private static PropertyType _resourceType;


        #endregion

        #region implementation

        /// <summary>
        /// Assigns every public field from the argument manager; it neither subscribes to Unload
        /// nor touches the private caches.
        /// </summary>
        internal static void Init(TypesManager typesManager)
        {
            DisplayName = typesManager.GetPropertyType("DisplayName");
            RefName = typesManager.GetPropertyType("RefName");
            Comment = typesManager.GetPropertyType("Comment");
            FullName = typesManager.GetPropertyType("FullName");
            ExtendedDisplayName = typesManager.GetPropertyType("ExtendedDisplayName");
            DefId = typesManager.GetPropertyType("DefId");

            Icon = typesManager.GetPropertyType("Icon");
            Resource = typesManager.GetPropertyType("Resource");

            SiblingIndex = typesManager.GetPropertyType("SiblingIndex");
            SiblingOrder = typesManager.GetPropertyType("SiblingOrder");
            ItemType = typesManager.GetPropertyType("ItemType");
            SubTypeName = typesManager.GetPropertyType("SubTypeName");
            ThemeTypeName = typesManager.GetPropertyType("ThemeTypeName");
            OriginId = typesManager.GetPropertyType("OriginId");

            Id = typesManager.GetPropertyType("Id");
            Tag = typesManager.GetPropertyType("Tag");

            ProjectVersion = typesManager.GetPropertyType("ProjectVersion");
            ProgramVersion = typesManager.GetPropertyType("ProgramVersion");
            ProjectName = typesManager.GetPropertyType("ProjectName");
            RequiredProjectVersion = typesManager.GetPropertyType("RequiredProjectVersion");
            ConfigVersion = typesManager.GetPropertyType("ConfigVersion");

            NonInheritable = typesManager.GetPropertyType("NonInheritable");
            CompareType = typesManager.GetPropertyType("CompareType");

            // The lookup key is "Element.Theme", while CommonItems.Theme is an item type looked up
            // under "Common.Theme".
            Theme = typesManager.GetPropertyType("Element.Theme");

            Category = typesManager.GetPropertyType("Category");
            Dialog = typesManager.GetPropertyType("Dialog");
            ResourceWidth = typesManager.GetPropertyType("Resource.Width");
            ResourceHeight = typesManager.GetPropertyType("Resource.Height");          

            IsSimpleProperty = typesManager.GetPropertyType("IsSimpleProperty");
            CompatibleProjectTypes = typesManager.GetPropertyType("CompatibleProjectTypes");

            InstanceTypeName = typesManager.GetPropertyType("SelbeLia.InstanceTypeName");

            RWAccessType = typesManager.GetPropertyType("SelbeLia.Var.RWAccessType");

            HelpTopic = typesManager.GetPropertyType("HelpTopic");

            BLOBData = typesManager.GetPropertyType("Common.BLOBData");
            StringData = typesManager.GetPropertyType("Common.StringData");
            IntData = typesManager.GetPropertyType("Common.IntData");
        }

        /// <summary>
        /// Uses the same first-use subscription pattern as CacheProperties, and every lazy getter
        /// below calls it.
        /// </summary>
        private static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += InstanceUnload;
            }
        }

        /// <summary>
        /// Public fields set by Init never match the NonPublic filter, so Unload leaves them as
        /// they are; only private static fields assignable to TypeBase are nulled.
        /// </summary>
        private static void InstanceUnload(object sender, EventArgs e)
        {
            // Clearing the flag lets the next lazy read subscribe again.
            _inited = false;
            TypesManager.Instance.Unload -= InstanceUnload;
            foreach (var field in
                    from field in typeof(CommonProperties).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                    where typeof(TypeBase).IsAssignableFrom(field.FieldType) select field)
            {
                field.SetValue(null, null);
            }
        }

        #endregion

        public static PropertyType EnableRight
        {
            get
            {
                Init();
                // For example, before the first read _enableRight is null, so the read looks up
                // "EnableRight" and stores the result; any read after an Unload repeats the
                // lookup.
                return _enableRight ?? (_enableRight =
                    TypesManager.Instance.GetPropertyType("EnableRight"));
            }
        }

        public static PropertyType DisableRight
        {
            get
            {
                Init();
                return _disableRight ?? (_disableRight =
                    TypesManager.Instance.GetPropertyType("DisableRight"));
            }
        }

        public static PropertyType WriteLogRight
        {
            get
            {
                Init();
                return _writeLogRight ?? (_writeLogRight =
                    TypesManager.Instance.GetPropertyType("WriteLogRight"));
            }
        }

        public static PropertyType ConfirmationRight
        {
            get
            {
                Init();
                return _confirmationRight ?? (_confirmationRight =
                    TypesManager.Instance.GetPropertyType("ConfirmationRight"));
            }
        }

        public static PropertyType Password
        {
            get
            {
                Init();
                // The lookup keys for the security-related types all start with
                // "SelbeLia.Security.".
                return _password ?? (_password =
                    TypesManager.Instance.GetPropertyType("SelbeLia.Security.Password"));
            }
        }

        public static PropertyType ShowAlways
        {
            get
            {
                Init();
                return _showAlways ?? (_showAlways =
                    TypesManager.Instance.GetPropertyType("SelbeLia.Security.ShowAlways"));
            }
        }

        public static PropertyType RequiredFeauture
        {
            get
            {
                Init();
                return _requiredFeauture ?? (_requiredFeauture =
                    TypesManager.Instance.GetPropertyType("SelbeLia.Security.RequiredFeauture"));
            }
        }

        public static PropertyType VisibleInPalette
        {
            get
            {
                Init();
                // This explicit null check behaves the same as the ?? form used by the getters
                // above.
                if (_visibleInPalette == null)
                {
                    _visibleInPalette = TypesManager.Instance.GetPropertyType("VisibleInPalette");
                }
                return _visibleInPalette;
            }
        }

        public static PropertyType ResourceType
        {
            get
            {
                Init();
                if (_resourceType == null)
                {
                    _resourceType = TypesManager.Instance.GetPropertyType("Resource.ResourceType");
                }
                return _resourceType;
            }
        }
        
    }
}
