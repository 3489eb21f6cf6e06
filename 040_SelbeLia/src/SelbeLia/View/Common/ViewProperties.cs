/*
 * Provides lazy, cached access to the property types used by views, looked up by string key from
 * TypesManager.Instance, along with a few plain property names as strings. ViewRefNames, alongside
 * it, lists reference names as constants. Every getter calls Init first, which attaches one Unload
 * handler, and only then fills its cache field, and only when that field is null. On Unload the
 * handler nulls every private static TypeBase-typed field by reflection and detaches itself. Types
 * are then fetched again, and the handler attached again, on the next access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using static AlvaVio.Library.Utils;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;

namespace SelbeLia.View.Common
{
    public class ViewProperties
    {
        /// <summary>
        /// Tells whether Instance_Unload is currently attached to TypesManager.Instance.Unload.
        /// </summary>
        static bool _inited = false;

        /// <summary>
        /// Called at the top of every getter. After the first call it costs only the flag check.
        /// </summary>
        static void Init()
        {
            if (!_inited)
            {
                _inited = true;
                TypesManager.Instance.Unload += Instance_Unload;
            }
        }
        /// <summary>
        /// Puts the whole class back in its first-use state. Without the detach, a later Init would
        /// add a second handler, and the reset would run twice on each Unload.
        /// </summary>
        private static void Instance_Unload(object sender, EventArgs e)
        {
            _inited = false;
            TypesManager.Instance.Unload -= Instance_Unload;
            // Looks only at private static fields, so the public string fields below are never
            // touched.
            var fields = typeof(ViewProperties).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            foreach (var f in fields)
            {
                // The test goes by field type, not name. Any cached field of a TypeBase type is
                // set to null, while the bool flag is left for the explicit reset above.
                if (typeof(TypeBase).IsAssignableFrom(f.FieldType))
                {
                    f.SetValue(null, null);
                }
            }
        }

        /// <summary>
        /// Plain names, not looked-up types, so they need no Init and are kept across Unload. They
        /// are static fields read at run time, unlike the const members of ViewRefNames.
        /// </summary>
        public static string Orto = "Orto";
        public static string ItemsSource = "Designer.List.ItemsSource";
        public static string ViewGeometry = "View.Geometry";

        private static PropertyType _codegeneratorType;
        /// <summary>
        /// Every property below follows the same order: Init, then a lookup only while the cache is
        /// null, then return the cache. If the lookup returns null, the field stays null and the
        /// next access looks it up again.
        /// </summary>
        public static PropertyType CodegeneratorType
        {
            get
            {
                Init();
                // The lookup goes by this exact string, so an edit here must still match the name
                // TypesManager knows the type by.
                if (_codegeneratorType == null)
                    _codegeneratorType = AlvaVio.Framework.Core.DataModel.Types.TypesManager.Instance.GetPropertyType("View.Codogenerator.Type");
                return _codegeneratorType;
            }
        }

        private static PropertyType _sourceInterpolated;
        /// <summary>
        /// Keys outside the SelbeLia prefix, such as the Interpolation and Converter ones, are
        /// cached and cleared the same way; only the string differs.
        /// </summary>
        public static PropertyType SourceInterpolated
        {
            get
            {
                Init();
                if (_sourceInterpolated == null)
                    _sourceInterpolated = TypesManager.Instance.GetPropertyType("Interpolation.SourceInterpolated");
                return _sourceInterpolated;
            }
        }

        private static PropertyType _targetType;
        public static PropertyType TargetType
        {
            get
            {
                Init();
                if (_targetType == null)
                    _targetType = TypesManager.Instance.GetPropertyType("Converter.TargetType");
                return _targetType;
            }
        }

        private static PropertyType _targetInterpolated;
        public static PropertyType TargetInterpolated
        {
            get
            {
                Init();
                if (_targetInterpolated == null)
                    _targetInterpolated = TypesManager.Instance.GetPropertyType("Interpolation.TargetInterpolated");
                return _targetInterpolated;
            }
        }

        private static PropertyType _valueFormat;
        /// <summary>
        /// Separate from JournalProperties.ValueFormat. Each class caches its own field under a
        /// different key, and each field is cleared only by its own class's Unload handler.
        /// </summary>
        public static PropertyType ValueFormat
        {
            get
            {
                Init();
                if (_valueFormat == null)
                    _valueFormat = TypesManager.Instance.GetPropertyType("Converter.ValueFormat");
                return _valueFormat;
            }
        }

        private static PropertyType _isDefault;
        /// <summary>
        /// This getter and the next two read keys under SelbeLia.Var rather than SelbeLia.View.
        /// </summary>
        public static PropertyType IsDefault
        {
            get
            {
                Init();
                if (_isDefault == null)
                    _isDefault = TypesManager.Instance.GetPropertyType("SelbeLia.Var.IsDefault");
                return _isDefault;
            }
        }

        private static PropertyType _directionRole;
        public static PropertyType DirectionRole
        {
            get
            {
                Init();
                if (_directionRole == null)
                    _directionRole = TypesManager.Instance.GetPropertyType("SelbeLia.Var.Direction");
                return _directionRole;
            }
        }

        private static PropertyType _updateType;
        public static PropertyType UpdateType
        {
            get
            {
                Init();
                if (_updateType == null)
                    _updateType = TypesManager.Instance.GetPropertyType("SelbeLia.Var.UpdateType");
                return _updateType;
            }
        }

        private static PropertyType _updateTime;
        public static PropertyType UpdateTime
        {
            get
            {
                Init();
                if (_updateTime == null)
                    _updateTime = TypesManager.Instance.GetPropertyType("SelbeLia.View.UpdateTime");
                return _updateTime;
            }
        }

        private static PropertyType _flashTime;
        public static PropertyType FlashTime
        {
            get
            {
                Init();
                if (_flashTime == null)
                    _flashTime = TypesManager.Instance.GetPropertyType("SelbeLia.View.FlashTime");
                return _flashTime;
            }
        }

        /// <summary>
        /// The field keeps the member's upper-case spelling. The reflection reset finds fields by
        /// type, not name, so the naming has no effect on clearing.
        /// </summary>
        private static PropertyType _DPI;
        public static PropertyType DPI
        {
            get
            {
                Init();
                if (_DPI == null)
                    _DPI = TypesManager.Instance.GetPropertyType("SelbeLia.View.DPI");
                return _DPI;
            }
        }

        private static PropertyType _password;
        public static PropertyType Password
        {
            get
            {
                Init();
                if (_password == null)
                    _password = TypesManager.Instance.GetPropertyType("SelbeLia.View.Password");
                return _password;
            }
        }

        private static PropertyType _sessionTime;
        public static PropertyType SessionTime
        {
            get
            {
                Init();
                if (_sessionTime == null)
                    _sessionTime = TypesManager.Instance.GetPropertyType("SelbeLia.View.SessionTime");
                return _sessionTime;
            }
        }

        private static PropertyType _fullScreen;
        public static PropertyType FullScreen
        {
            get
            {
                Init();
                if (_fullScreen == null)
                    _fullScreen = TypesManager.Instance.GetPropertyType("SelbeLia.View.FullScreen");
                return _fullScreen;
            }
        }

        private static PropertyType _language;
        public static PropertyType Language
        {
            get
            {
                Init();
                if (_language == null)
                    _language = TypesManager.Instance.GetPropertyType("SelbeLia.View.Language");
                return _language;
            }
        }

        private static PropertyType _disableScale;
        public static PropertyType DisableScale
        {
            get
            {
                Init();
                if (_disableScale == null)
                    _disableScale = TypesManager.Instance.GetPropertyType("SelbeLia.View.DisableScale");
                return _disableScale;
            }
        }

        private static PropertyType _pageAdaptation;
        public static PropertyType PageAdaptation
        {
            get
            {
                Init();
                if (_pageAdaptation == null)
                    _pageAdaptation = TypesManager.Instance.GetPropertyType("SelbeLia.View.PageAdaptation");
                return _pageAdaptation;
            }
        }

        /// <summary>
        /// A new cached property added here is cleared on Unload with no extra code, as long as its
        /// field is private static and of a TypeBase type.
        /// </summary>
        private static PropertyType _dialogHeaderHeight;

        public static PropertyType DialogHeaderHeight
        {
            get
            {
                Init();
                if (_dialogHeaderHeight == null)
                    _dialogHeaderHeight = TypesManager.Instance.GetPropertyType("SelbeLia.View.DialogHeaderHeight");
                return _dialogHeaderHeight;
            }
        }

        private static PropertyType _useForTableConvertation;
        public static PropertyType UseForTableConvertation
        {
            get
            {
                Init();
                // Unlike its neighbours, this key has no namespace prefix; it is passed as it
                // stands.
                if (_useForTableConvertation == null)
                    _useForTableConvertation = TypesManager.Instance.GetPropertyType("UseForTableConvertation");
                return _useForTableConvertation;
            }
        }

        private static PropertyType _translateChilds;
        public static PropertyType TranslateChilds
        {
            get
            {
                Init();
                if (_translateChilds == null)
                    _translateChilds = TypesManager.Instance.GetPropertyType("SelbeLia.View.TranslateChilds");
                return _translateChilds;
            }
        }

        private static PropertyType _securityAccountPassword;
        /// <summary>
        /// Looked up under a SelbeLia.Security key even though it sits with the view properties. It
        /// is cached and cleared like the rest.
        /// </summary>
        public static PropertyType SecurityAccountPassword
        {
            get
            {
                Init();
                if (_securityAccountPassword == null)
                    _securityAccountPassword = TypesManager.Instance.GetPropertyType("SelbeLia.Security.Account.Password");
                return _securityAccountPassword;
            }
        }

        
    }
	
	/// <summary>
	/// Names of references used by views, as compile-time constants. Since const values are copied
	/// into callers, changing one requires rebuilding the code that uses it.
	/// </summary>
	public class ViewRefNames
    {
        public const string Parameters = "Parameters";
        public const string Declarations = "Declarations";
        public const string Elements = "Elements";
        public const string Connections = "Connections";
        public const string UsageConnections = "UsageConnections";
        public const string Actions = "Actions";
        public const string Events = "Events";
        public const string Resources = "Resources";
        /// <summary>
        /// The value differs from the member name, so code matching by string must use
        /// "Panel.Canvas", not "CanvasPanel".
        /// </summary>
        public const string CanvasPanel = "Panel.Canvas";
        public const string Convertation = "Convertation";
        public const string Triggers = "Triggers";
        public const string Methods = "Methods";
        public const string Permissions = "Permissions";
        public const string TriggerConditions = "TriggerConditions";
        public const string Screens = "Screens";
        public const string MainScreen = "MainScreen";
        /// <summary>
        /// ссылка на ресурс
        /// </summary>
        public const string ResourceRef = "ResourceRef";
        /// <summary>
        /// идентификатор окна
        /// </summary>
        public const string WindowID = "WindowID";
        /// <summary>
        /// идентификатор контрола
        /// </summary>
        public const string ControlID = "ControlID";
        /// <summary>
        /// идентификатор программы
        /// </summary>
        public const string ProgramID = "ProgramID";
        /// <summary>
        /// идентификатор метода
        /// </summary>
        public const string MethodID = "MethodID";
        /// <summary>
        /// идентификатор события
        /// </summary>
        public const string EventID = "EventID";
        /// <summary>
        /// идентификатор фрейма
        /// </summary>
        public const string FrameID = "FrameID";
        /// <summary>
        /// From here down the constants have no summaries. Each value equals its member name,
        /// except Filters and ObjectUIDRefName.
        /// </summary>
        public const string TableColumns = "TableColumns";
        public const string LegendColumns = "LegendColumns";
        public const string Row = "Row";
        public const string SelectedRow = "SelectedRow";
        public const string HeaderRow = "HeaderRow";
        /// <summary>
        /// The value is "JournalFilters", not "Filters".
        /// </summary>
        public const string Filters = "JournalFilters";
        /// <summary>
        /// The value is "ObjectUID", without the RefName suffix.
        /// </summary>
        public const string ObjectUIDRefName = "ObjectUID";
        public const string Mnemoschemes = "Mnemoschemes";
        public const string Pens = "Pens";
    }
}
