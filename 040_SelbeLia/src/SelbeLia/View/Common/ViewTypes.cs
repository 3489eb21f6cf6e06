/*
 * Hands out item types from the shared TypesManager by their full names. Each type is looked up on
 * its first read and the reference is kept in a private static field for later reads. Every
 * property getter runs Init before touching its field, so a handler on
 * TypesManager.Instance.Unload is attached before anything is cached. When Unload fires,
 * Instance_Unload clears the init flag, detaches itself and uses reflection to set to null every
 * static non-public field whose type is TypeBase or derives from it. The next read of any property
 * then subscribes again and repeats its lookup against the types loaded at that time.
 */
using System;

using AlvaVio.Library.Resources;

using AlvaVio.Framework.Core.DataModel;
using AlvaVio.Framework.Core.DataModel.Types;

namespace SelbeLia.View.Common
{
    /// <summary>
    /// Only static members are declared, so all callers share one set of cached references and one
    /// Unload subscription. Nothing here is held per instance.
    /// </summary>
    public class ViewTypes
    {
        #region Режим отладки

        /// <summary>
        /// Records whether the Unload handler is currently attached. Being a bool, it is passed
        /// over by the reflection sweep in Instance_Unload, so that method resets it by hand
        /// instead.
        /// </summary>
        private static bool _inited = false;
        // Ссылка на тип "Вид"
        private static ItemType _viewType = null;

        /// <summary>
        /// A cache field like this one starts out null, and null means "not looked up yet". A
        /// getter that finds null asks the TypesManager, and the Unload sweep writes null back to
        /// force a fresh lookup on the next read.
        /// </summary>
        private static ItemType _viewDeclarationUsage = null;

        private static ItemType _viewUsage = null;

        private static ItemType _viewDeclarationInObjectInstance = null;

        private static ItemType _usageEvents = null;

        private static ItemType _screen = null;

        private static ItemType _resource = null;

        /// <summary>
        /// Backs the BinaryResource property rather than a property named after the field. It is
        /// filled from the name SelbeLia.View.Resource.Image.
        /// </summary>
        private static ItemType _resourceImage = null;

        private static ItemType _viewDeclarationInObject = null;
        
        private static ItemType _journalDeclarationInObject = null;

        private static ItemType _baseMnemoType = null;

        private static ItemType _event = null;

        private static ItemType _execMnemoType = null;

        private static ItemType _viewConnection = null;

        private static ItemType _viewPanelUsage = null;

        private static ItemType _interpolationConverter = null;

        private static ItemType _interpolationPoint = null;

        private static ItemType _action = null;

        private static ItemType _condition = null;

        private static ItemType _loginAction = null;

        private static ItemType _enterFullScreen = null;

        private static ItemType _exitFullScreen = null;

        private static ItemType _openPrintDialog = null;        

        private static ItemType _openUrl = null;        

        private static ItemType _logoutAction = null;

        private static ItemType _impulseAction = null;

        private static ItemType _setParameterAction = null;

        private static ItemType _openWindowAction = null;

        private static ItemType _closeWindowAction = null;

        private static ItemType _openDialogAction = null;

        private static ItemType _callEventAction = null;

        private static ItemType _callProgramAction = null;

        private static ItemType _callMethodAction = null;

        private static ItemType _showMessageAction = null;

        private static ItemType _viewVar = null;

        private static ItemType _viewParam = null;

        private static ItemType _eventParam = null;

        private static ItemType _viewAccessParam = null;

        private static ItemType _viewSVGParam = null;
 
        private static ItemType _userTrigger = null;

        private static ItemType _canvasPanel = null;

        private static ItemType _usageParam = null;

        private static ItemType _complexParameter = null;

        private static ItemType _complexParametersGroup = null;

        private static ItemType _complexParameterGroupUsage = null;

        private static ItemType _style = null;

        private static ItemType _eventAction = null;

        private static ItemType _previousPageMethod = null;

        private static ItemType _nextPageMethod = null;

        private static ItemType _firstPageMethod = null;

        private static ItemType _lastPageMethod = null;

        private static ItemType _nextMessageMethod = null;

        private static ItemType _previousMessageMethod = null;

        private static ItemType _updateMethod = null;

        private static ItemType _acknowledgeMethod = null;

        private static ItemType _method = null;

        private static ItemType _forwardAction = null;

        private static ItemType _backwardAction = null;

        private static ItemType _converterParameters = null;

        private static ItemType _converterParameter = null;

        /// <summary>
        /// Backs PanelHMIView, the only cache here that is filled through TryGetType rather than
        /// GetItemType.
        /// </summary>
        private static ItemType _panelHMIView = null;

        private static ItemType _showStatusAction = null;

        private static ItemType _securityUser = null;

        private static ItemType _securityGroup = null;

        private static ItemType _securityGroups = null;

        private static ItemType _securityAccount = null;

        private static ItemType _securityPermission = null;

        /// <summary>
        /// There is no initializer here, but a static reference field defaults to null. The
        /// JournalUsage getter therefore treats it exactly like the fields set to null explicitly.
        /// </summary>
        private static ItemType _journalUsage;

        private static ItemType _elements = null;

        private static ItemType _viewUsageParam = null;

        /// <summary>
        /// Проверка загрузки необходимых типов.
        /// </summary>
        private static void Init()
        {
            // The guard keeps repeated getter calls from adding the handler to Unload again and
            // again. Only the first read after startup, or the first read after an unload,
            // subscribes.
            if (!_inited)
            {
                // The flag is raised here and lowered only in Instance_Unload, so between the two
                // it tracks whether the handler is attached.
                _inited = true;
                // Subscribing ties every cached reference to the set of types that is loaded now.
                // Without this, the fields would keep pointing at types from an earlier load after
                // the manager unloads.
                TypesManager.Instance.Unload += new EventHandler(Instance_Unload);
            }
        }

        /// <summary>
        /// Освенение внутренних ссылок.
        /// </summary>        
        static void Instance_Unload(object sender, EventArgs e)
        {
            // Lowering the flag makes the next getter call go through the subscribe branch in Init
            // again.
            _inited = false;
            // Detaching here pairs with the subscription in Init. Init attaches the handler again
            // on the next read, so leaving this one attached would register the handler twice on
            // the same event.
            TypesManager.Instance.Unload -= Instance_Unload;
            //Ссылки обнуляются через рефлексию, с целью не работы с типами в полях класса
            foreach (System.Reflection.FieldInfo fi in typeof(ViewTypes).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            {
                // The filter keeps _inited out and clears only fields whose declared type is
                // TypeBase or a subclass of it. A new cache field of such a type is swept without
                // any change to this method.
                if (typeof(TypeBase).IsAssignableFrom(fi.FieldType))
                {
                    // SetValue takes a null target for a static field. The null value puts the
                    // field back into its not-yet-loaded state, so the matching getter repeats its
                    // lookup.
                    fi.SetValue(null, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Worked trace of the pattern every property below follows. The first read calls Init,
        /// which subscribes if needed, finds _viewDeclarationUsage null and stores what GetItemType
        /// returns for SelbeLia.View.ViewDeclarationUsage. A second read finds the field set and
        /// returns it with no lookup. After Unload the field is null and _inited is false, so a
        /// third read subscribes again and looks the type up anew.
        /// </summary>
        public static ItemType ViewDeclarationUsage
        {
            get
            {
                // Init runs first on every read. Because of that, no reference is cached in a
                // getter while the Unload handler is detached.
                Init();
                // If the lookup ever hands back null, the field stays null, the getter returns
                // null, and the same lookup is simply tried again on the next read.
                if (_viewDeclarationUsage == null)
                {
                    _viewDeclarationUsage = TypesManager.Instance.GetItemType("SelbeLia.View.ViewDeclarationUsage");
                }
                return _viewDeclarationUsage;
            }
        }

        /// <summary>
        /// Follows the same lazy pattern for SelbeLia.View.ViewUsage. Between two unloads every
        /// read returns the one cached reference, so callers see the same object each time.
        /// </summary>
        public static ItemType ViewUsage
        {
            get
            {
                Init();
                if (_viewUsage == null)
                {
                    _viewUsage = TypesManager.Instance.GetItemType("SelbeLia.View.ViewUsage");
                }
                return _viewUsage;
            }
        }


        public static ItemType ViewDeclarationInObjectInstance
        {
            get
            {
                Init();
                if (_viewDeclarationInObjectInstance == null)
                {
                    _viewDeclarationInObjectInstance = TypesManager.Instance.GetItemType("SelbeLia.View.ViewDeclarationInObjectInstance");
                }
                return _viewDeclarationInObjectInstance;
            }
        }

        /// <summary>
        /// Loaded only when first read. Nothing in Init or elsewhere here preloads the types, so a
        /// type that is never read is never looked up.
        /// </summary>
        public static ItemType UsageEvents
        {
            get
            {
                Init();
                if (_usageEvents == null)
                {
                    _usageEvents = TypesManager.Instance.GetItemType("SelbeLia.View.UsageEvents");
                }
                return _usageEvents;
            }
        }


        /// <summary>
        /// Resolves SelbeLia.View.Screen on first read. The reference stays cached until Unload
        /// clears it.
        /// </summary>
        public static ItemType Screen
        {
            get
            {
                Init();
                if (_screen == null)
                {
                    _screen = TypesManager.Instance.GetItemType("SelbeLia.View.Screen");
                }
                return _screen;
            }
        }


        public static ItemType Resource
        {
            get
            {
                Init();
                if (_resource == null)
                {
                    _resource = TypesManager.Instance.GetItemType("SelbeLia.View.Resource");
                }
                return _resource;
            }
        }

        /// <summary>
        /// The property name and the field name differ here: BinaryResource reads and fills
        /// _resourceImage, and the name passed to the manager is SelbeLia.View.Resource.Image.
        /// </summary>
        public static ItemType BinaryResource
        {
            get
            {
                Init();
                if (_resourceImage == null)
                {
                    _resourceImage = TypesManager.Instance.GetItemType("SelbeLia.View.Resource.Image");
                }
                return _resourceImage;
            }
        }

        /// <summary>
        /// The view-declaration and journal-declaration getters each keep their own field. Reading
        /// one does not load or reset the other.
        /// </summary>
        public static ItemType ViewDeclarationInObject
        {
            get
            {
                Init();
                if (_viewDeclarationInObject == null)
                {
                    _viewDeclarationInObject = TypesManager.Instance.GetItemType("SelbeLia.View.ViewDeclarationInObject");
                }
                return _viewDeclarationInObject;
            }
        }
        
        public static ItemType JournalDeclarationInObject
        {
            get
            {
                Init();
                if (_journalDeclarationInObject == null)
                {
                    _journalDeclarationInObject = TypesManager.Instance.GetItemType("SelbeLia.View.JournalDeclarationInObject");
                }
                return _journalDeclarationInObject;
            }
        }

        /// <summary>
        /// _viewType is declared first among the caches, but it is filled only when ViewType is
        /// first read and not during Init.
        /// </summary>
        public static ItemType ViewType
        {
            get
            {
                Init();
                if (_viewType == null)
                {
                    _viewType = TypesManager.Instance.GetItemType("SelbeLia.View.ViewType");
                }
                return _viewType;
            }
        }


        /// <summary>
        /// The two mnemo getters resolve separate names, BaseMnemoType and ExecMnemoType, and cache
        /// them in separate fields.
        /// </summary>
        public static ItemType BaseMnemoType
        {
            get
            {
                Init();
                if (_baseMnemoType == null)
                {
                    _baseMnemoType = TypesManager.Instance.GetItemType("SelbeLia.View.BaseMnemoType");
                }
                return _baseMnemoType;
            }
        }


        public static ItemType Event
        {
            get
            {
                Init();
                if (_event == null)
                {
                    _event = TypesManager.Instance.GetItemType("SelbeLia.View.Event");
                }
                return _event;
            }
        }


        public static ItemType ExecMnemoType
        {
            get
            {
                Init();
                if (_execMnemoType == null)
                {
                    _execMnemoType = TypesManager.Instance.GetItemType("SelbeLia.View.ExecMnemoType");
                }
                return _execMnemoType;
            }
        }

        /// <summary>
        /// The lookup name is SelbeLia.View.Connection, which is shorter than the property name.
        /// Search by that string when tracing where the type is defined.
        /// </summary>
        public static ItemType ViewConnection
        {
            get
            {
                Init();
                if (_viewConnection == null)
                {
                    _viewConnection = TypesManager.Instance.GetItemType("SelbeLia.View.Connection");
                }
                return _viewConnection;
            }
        }

        public static ItemType ViewPanelUsage
        {
            get
            {
                Init();
                if (_viewPanelUsage == null)
                {
                    _viewPanelUsage = TypesManager.Instance.GetItemType("SelbeLia.View.ViewPanelUsage");
                }
                return _viewPanelUsage;
            }
        }

        /// <summary>
        /// Resolves a name under SelbeLia.View.Converter, while InterpolationPoint just below uses
        /// SelbeLia.View.InterpolationPoint. Each string has to match the loaded type name exactly.
        /// </summary>
        public static ItemType InterpolationConverter
        {
            get
            {
                Init();
                if (_interpolationConverter == null)
                {
                    _interpolationConverter = TypesManager.Instance.GetItemType("SelbeLia.View.Converter.Interpolation");
                }
                return _interpolationConverter;
            }
        }

        public static ItemType InterpolationPoint
        {
            get
            {
                Init();
                if (_interpolationPoint == null)
                {
                    _interpolationPoint = TypesManager.Instance.GetItemType("SelbeLia.View.InterpolationPoint");
                }
                return _interpolationPoint;
            }
        }

        /// <summary>
        /// Resolves the SelbeLia.View.Action name itself, which is the prefix that the more
        /// specific action names further down extend.
        /// </summary>
        public static ItemType Action
        {
            get
            {
                Init();
                if (_action == null)
                {
                    _action = TypesManager.Instance.GetItemType("SelbeLia.View.Action");
                }
                return _action;
            }
        }

        /// <summary>
        /// The lookup name sits under SelbeLia.View.Trigger, not directly under SelbeLia.View, even
        /// though the property is named just Condition.
        /// </summary>
        public static ItemType Condition
        {
            get
            {
                Init();
                if (_condition == null)
                {   
                    _condition = TypesManager.Instance.GetItemType("SelbeLia.View.Trigger.Condition");
                }
                return _condition;
            }
        }

        /// <summary>
        /// This getter and the action getters after it resolve names under SelbeLia.View.Action.
        /// Each has its own field, so reading one never triggers lookups for the others.
        /// </summary>
        public static ItemType LoginAction
        {
            get
            {
                Init();
                if (_loginAction == null)
                {
                    _loginAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.Login");
                }
                return _loginAction;
            }
        }

        public static ItemType EnterFullScreen
        {
            get
            {
                Init();
                if (_enterFullScreen == null)
                {
                    _enterFullScreen = TypesManager.Instance.GetItemType("SelbeLia.View.Action.EnterFullScreen");
                }
                return _enterFullScreen;
            }
        }

        public static ItemType ExitFullScreen
        {
            get
            {
                Init();
                if (_exitFullScreen == null)
                {
                    _exitFullScreen = TypesManager.Instance.GetItemType("SelbeLia.View.Action.ExitFullScreen");
                }
                return _exitFullScreen;
            }
        }

        public static ItemType OpenPrintDialog
        {
            get
            {
                Init();
                if (_openPrintDialog == null)
                {
                    _openPrintDialog = TypesManager.Instance.GetItemType("SelbeLia.View.Action.OpenPrintDialog");
                }
                return _openPrintDialog;
            }
        }

        /// <summary>
        /// Cached in _openUrl like the others. After an unload it is reloaded only when this
        /// property is read again.
        /// </summary>
        public static ItemType OpenUrl
        {
            get
            {
                Init();
                if (_openUrl == null)
                {
                    _openUrl = TypesManager.Instance.GetItemType("SelbeLia.View.Action.OpenUrl");
                }
                return _openUrl;
            }
        }

        public static ItemType LogoutAction
        {
            get
            {
                Init();
                if (_logoutAction == null)
                {
                    _logoutAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.Logout");
                }
                return _logoutAction;
            }
        }

        public static ItemType ImpulseAction
        {
            get
            {
                Init();
                if (_impulseAction == null)
                {
                    _impulseAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.Impulse");
                }
                return _impulseAction;
            }
        }


        /// <summary>
        /// The stored reference is whatever GetItemType returned for
        /// SelbeLia.View.Action.SetParameter. The getter does no check of its kind beyond the
        /// field's ItemType type.
        /// </summary>
        public static ItemType SetParameterAction
        {
            get
            {
                Init();
                if (_setParameterAction == null)
                {
                    _setParameterAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.SetParameter");
                }
                return _setParameterAction;
            }
        }

        public static ItemType OpenWindowAction
        {
            get
            {
                Init();
                if (_openWindowAction == null)
                {
                    _openWindowAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.OpenWindow");
                }
                return _openWindowAction;
            }
        }

        public static ItemType CloseWindowAction
        {
            get
            {
                Init();
                if (_closeWindowAction == null)
                {
                    _closeWindowAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.CloseWindow");
                }
                return _closeWindowAction;
            }
        }

        public static ItemType OpenDialogAction
        {
            get
            {
                Init();
                if (_openDialogAction == null)
                {
                    _openDialogAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.OpenDialog");
                }
                return _openDialogAction;
            }
        }


        /// <summary>
        /// The three Call* getters differ only in their lookup suffix and field: CallEvent,
        /// CallProgram and CallMethod.
        /// </summary>
        public static ItemType CallEventAction
        {
            get
            {
                Init();
                if (_callEventAction == null)
                {
                    _callEventAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.CallEvent");
                }
                return _callEventAction;
            }
        }


        public static ItemType CallProgramAction
        {
            get
            {
                Init();
                if (_callProgramAction == null)
                {
                    _callProgramAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.CallProgram");
                }
                return _callProgramAction;
            }
        }


        public static ItemType CallMethodAction
        {
            get
            {
                Init();
                if (_callMethodAction == null)
                {
                    _callMethodAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.CallMethod");
                }
                return _callMethodAction;
            }
        }


        public static ItemType ShowMessageAction
        {
            get
            {
                Init();
                if (_showMessageAction == null)
                {
                    _showMessageAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.ShowMessage");
                }
                return _showMessageAction;
            }
        }

        /// <summary>
        /// Resolves SelbeLia.View.Var, a short name that does not repeat the property's View prefix
        /// twice.
        /// </summary>
        public static ItemType ViewVar
        {
            get
            {
                Init();
                if (_viewVar == null)
                {
                    _viewVar = TypesManager.Instance.GetItemType("SelbeLia.View.Var");
                }
                return _viewVar;
            }
        }

        /// <summary>
        /// Parameter-related getters start here. Each keeps a separate cache, so resetting one by
        /// hand would not affect the rest.
        /// </summary>
        public static ItemType ViewParam
        {
            get
            {
                Init();
                if (_viewParam == null)
                {
                    _viewParam = TypesManager.Instance.GetItemType("SelbeLia.View.Param");
                }
                return _viewParam;
            }
        }

        public static ItemType ViewUsageParam
        {
            get
            {
                Init();
                if (_viewUsageParam == null)
                {
                    _viewUsageParam = TypesManager.Instance.GetItemType("SelbeLia.View.UsageParam");
                }
                return _viewUsageParam;
            }
        }

        /// <summary>
        /// The lookup name SelbeLia.Event.Param sits outside the SelbeLia.View prefix that most
        /// other names in this class use.
        /// </summary>
        public static ItemType EventParam
        {
            get
            {
                Init();
                if (_eventParam == null)
                {
                    _eventParam = TypesManager.Instance.GetItemType("SelbeLia.Event.Param");
                }
                return _eventParam;
            }
        }

        /// <summary>
        /// Loads SelbeLia.View.AccessParam lazily. An unload in between forces the lookup to run
        /// again on the next read.
        /// </summary>
        public static ItemType ViewAccessParam
        {
            get
            {
                Init();
                if (_viewAccessParam == null)
                {
                    _viewAccessParam = TypesManager.Instance.GetItemType("SelbeLia.View.AccessParam");
                }
                return _viewAccessParam;
            }
        }

        /// <summary>
        /// Resolves SelbeLia.View.SVGParam into _viewSVGParam, keeping the same letter case as in
        /// the lookup string.
        /// </summary>
        public static ItemType ViewSVGParam
        {
            get
            {
                Init();
                if (_viewSVGParam == null)
                {
                    _viewSVGParam = TypesManager.Instance.GetItemType("SelbeLia.View.SVGParam");
                }
                return _viewSVGParam;
            }
        }

        /// <summary>
        /// The lookup name ends in Trigger.UserCondition rather than matching the property name.
        /// </summary>
        public static ItemType UserTrigger
        {
            get
            {
                Init();
                if (_userTrigger == null)
                {
                    _userTrigger = TypesManager.Instance.GetItemType("SelbeLia.View.Trigger.UserCondition");
                }
                return _userTrigger;
            }
        }

        public static ItemType CanvasPanel
        {
            get
            {
                Init();
                if (_canvasPanel == null)
                {
                    _canvasPanel = TypesManager.Instance.GetItemType("SelbeLia.View.Trigger.UserCondition");
                }
                return _canvasPanel;
            }
        }

        public static ItemType UsageParam
        {
            get
            {
                Init();
                if (_usageParam == null)
                {
                    _usageParam = TypesManager.Instance.GetItemType("SelbeLia.View.UsageParam");
                }
                return _usageParam;
            }
        }


        /// <summary>
        /// Resolves SelbeLia.View.ComplexParameter. The group getter that follows uses the plural
        /// ComplexParametersGroup in its name.
        /// </summary>
        public static ItemType ComplexParameter
        {
            get
            {
                Init();
                if (_complexParameter == null)
                {
                    _complexParameter = TypesManager.Instance.GetItemType("SelbeLia.View.ComplexParameter");
                }
                return _complexParameter;
            }
        }

        public static ItemType ComplexParametersGroup
        {
            get
            {
                Init();
                if (_complexParametersGroup == null)
                {
                    _complexParametersGroup = TypesManager.Instance.GetItemType("SelbeLia.View.ComplexParametersGroup");
                }
                return _complexParametersGroup;
            }
        }

        /// <summary>
        /// Resolves a name nested under the group type's name,
        /// SelbeLia.View.ComplexParametersGroup.Usage.
        /// </summary>
        public static ItemType ComplexParameterGroupUsage
        {
            get
            {
                Init();
                if (_complexParameterGroupUsage == null)
                {
                    _complexParameterGroupUsage = TypesManager.Instance.GetItemType("SelbeLia.View.ComplexParametersGroup.Usage");
                }
                return _complexParameterGroupUsage;
            }
        }

        /// <summary>
        /// Resolves SelbeLia.View.Style on first read and keeps it cached until the next Unload.
        /// </summary>
        public static ItemType Style
        {
            get
            {
                Init();
                if (_style == null)
                {
                    _style = TypesManager.Instance.GetItemType("SelbeLia.View.Style");
                }
                return _style;
            }
        }


        public static ItemType EventAction
        {
            get
            {
                Init();
                if (_eventAction == null)
                {
                    _eventAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action");
                }
                return _eventAction;
            }
        }

        /// <summary>
        /// This getter and the paging and message getters below resolve names under
        /// SelbeLia.View.Method, each cached independently.
        /// </summary>
        public static ItemType PreviousPageMethod
        {
            get
            {
                Init();
                if (_previousPageMethod == null)
                {
                    _previousPageMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.PreviousPageMethod");
                }
                return _previousPageMethod;
            }
        }

        public static ItemType NextPageMethod
        {
            get
            {
                Init();
                if (_nextPageMethod == null)
                {
                    _nextPageMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.NextPageMethod");
                }
                return _nextPageMethod;
            }
        }

        public static ItemType FirstPageMethod
        {
            get
            {
                Init();
                if (_firstPageMethod == null)
                {
                    _firstPageMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.FirstPageMethod");
                }
                return _firstPageMethod;
            }
        }

        public static ItemType LastPageMethod
        {
            get
            {
                Init();
                if (_lastPageMethod == null)
                {
                    _lastPageMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.LastPageMethod");
                }
                return _lastPageMethod;
            }
        }

        public static ItemType NextMessageMethod
        {
            get
            {
                Init();
                if (_nextMessageMethod == null)
                {
                    _nextMessageMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.NextMessageMethod");
                }
                return _nextMessageMethod;
            }
        }

        public static ItemType PreviousMessageMethod
        {
            get
            {
                Init();
                if (_previousMessageMethod == null)
                {
                    _previousMessageMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.PreviousMessageMethod");
                }
                return _previousMessageMethod;
            }
        }

        /// <summary>
        /// Loads SelbeLia.View.Method.UpdateMethod. The method suffix is repeated at the end of the
        /// type name, as in the neighbouring getters.
        /// </summary>
        public static ItemType UpdateMethod
        {
            get
            {
                Init();
                if (_updateMethod == null)
                {
                    _updateMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.UpdateMethod");
                }
                return _updateMethod;
            }
        }

        public static ItemType AcknowledgeMethod
        {
            get
            {
                Init();
                if (_acknowledgeMethod == null)
                {
                    _acknowledgeMethod = TypesManager.Instance.GetItemType("SelbeLia.View.Method.AcknowledgeMethod");
                }
                return _acknowledgeMethod;
            }
        }

        /// <summary>
        /// Resolves the bare SelbeLia.View.Method name, the prefix that the page, message, update
        /// and acknowledge method names above extend.
        /// </summary>
        public static ItemType Method
        {
            get
            {
                Init();
                if (_method == null)
                {
                    _method = TypesManager.Instance.GetItemType("SelbeLia.View.Method");
                }
                return _method;
            }
        }

        /// <summary>
        /// The forward and backward getters resolve SelbeLia.View.Action.Forward and
        /// SelbeLia.View.Action.Backward, each into its own field.
        /// </summary>
        public static ItemType ForwardAction
        {
            get
            {
                Init();
                if (_forwardAction == null)
                {
                    _forwardAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.Forward");
                }
                return _forwardAction;
            }
        }

        public static ItemType BackwardAction
        {
            get
            {
                Init();
                if (_backwardAction == null)
                {
                    _backwardAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.Backward");
                }
                return _backwardAction;
            }
        }

        /// <summary>
        /// The plural and singular converter-parameter names are separate types with separate
        /// caches.
        /// </summary>
        public static ItemType ConverterParameters
        {
            get
            {
                Init();
                if (_converterParameters == null)
                {
                    _converterParameters = TypesManager.Instance.GetItemType("SelbeLia.View.ConverterParameters");
                }
                return _converterParameters;
            }
        }

        public static ItemType ConverterParameter
        {
            get
            {
                Init();
                if (_converterParameter == null)
                {
                    _converterParameter = TypesManager.Instance.GetItemType("SelbeLia.View.ConverterParameter");
                }
                return _converterParameter;
            }
        }        

        /// <summary>
        /// Unlike the other getters, this one asks TryGetType with TypeKind.Item and then casts the
        /// result to ItemType.
        /// </summary>
        public static ItemType PanelHMIView
        {
            get
            {
                Init();
                if (_panelHMIView == null)
                {
                    // A null result casts to null and leaves the field empty, so the lookup runs
                    // again on the next read. Any non-null result of another class would make the
                    // cast throw InvalidCastException.
                    _panelHMIView = (ItemType)TypesManager.Instance.TryGetType(TypeKind.Item, "SelbeLia.PanelHMI.View");
                }
                return _panelHMIView;
            }
        }        

        /// <summary>
        /// Resolves SelbeLia.View.Action.ShowStatusAction, whose last segment keeps the Action
        /// suffix, unlike the other action names.
        /// </summary>
        public static ItemType ShowStatusAction
        {
            get
            {
                Init();
                if (_showStatusAction == null)
                {
                    _showStatusAction = TypesManager.Instance.GetItemType("SelbeLia.View.Action.ShowStatusAction");
                }
                return _showStatusAction;
            }
        }

        /// <summary>
        /// The security getters resolve names under SelbeLia.Security rather than SelbeLia.View.
        /// They are still cached and cleared on Unload in the same way.
        /// </summary>
        public static ItemType SecurityUser
        {
            get
            {
                Init();
                if (_securityUser == null)
                {
                    _securityUser = TypesManager.Instance.GetItemType("SelbeLia.Security.User");
                }
                return _securityUser;
            }
        }

        /// <summary>
        /// Backed by _securityGroup, whose name drops the User part that appears in both the
        /// property name and the lookup string.
        /// </summary>
        public static ItemType SecurityUserGroup
        {
            get
            {
                Init();
                if (_securityGroup == null)
                {
                    _securityGroup = TypesManager.Instance.GetItemType("SelbeLia.Security.UserGroup");
                }
                return _securityGroup;
            }
        }

        /// <summary>
        /// Backed by _securityGroups and filled from SelbeLia.Security.UserGroups, which is
        /// separate from the singular UserGroup type above.
        /// </summary>
        public static ItemType SecurityUserGroups
        {
            get
            {
                Init();
                if (_securityGroups == null)
                {
                    _securityGroups = TypesManager.Instance.GetItemType("SelbeLia.Security.UserGroups");
                }
                return _securityGroups;
            }
        }

        public static ItemType SecurityAccount
        {
            get
            {
                Init();
                if (_securityAccount == null)
                {
                    _securityAccount = TypesManager.Instance.GetItemType("SelbeLia.Security.Account");
                }
                return _securityAccount;
            }
        }

        /// <summary>
        /// Resolves SelbeLia.Security.Permission into _securityPermission on first read, after Init
        /// has made sure the Unload handler is attached.
        /// </summary>
        public static ItemType SecurityPermission
        {
            get
            {
                Init();
                if (_securityPermission == null)
                {
                    _securityPermission = TypesManager.Instance.GetItemType("SelbeLia.Security.Permission");
                }
                return _securityPermission;
            }
        }
        
        /// <summary>
        /// Reads the field declared without an initializer. Since that field defaults to null, the
        /// first read still performs the lookup.
        /// </summary>
        public static ItemType JournalUsage
        {
            get
            {
                Init();
                if (_journalUsage == null)
                {
                    _journalUsage = TypesManager.Instance.GetItemType("SelbeLia.View.JournalUsage");
                }
                return _journalUsage;
            }
        }        

        /// <summary>
        /// Like every getter here, this returns the field after the possible lookup. It can return
        /// null only when the TypesManager lookup produced null.
        /// </summary>
        public static ItemType Elements
        {
            get
            {
                Init();
                if (_elements == null)
                {
                    _elements = TypesManager.Instance.GetItemType("SelbeLia.View.Elements");
                }
                return _elements;
            }
        }
    }
}
