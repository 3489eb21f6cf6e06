/*
 * Looks up framework catalogue types by name on first request and keeps each result in a static
 * field, so later reads skip the lookup. Every property except Var calls Init before testing its
 * field. Init attaches a handler to TypesManager.Instance.Unload once. When that event fires, the
 * handler detaches itself, clears _inited and nulls each cached field whose type is a framework
 * TypeBase. The next property read then re-subscribes and resolves its type again from the
 * manager. A lookup that returns null is not kept, so it is retried on the following read.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Types;
using System.Reflection;

namespace SelbeLia.Scheme.Common
{
    /// <summary>
    /// Every member is static, so all callers in the process share one set of cached types and one
    /// Unload subscription. Instances of the class would carry no state of their own.
    /// </summary>
    public class SchemeTypes
    {
        #region init

        /// <summary>
        /// True while Instance_Unload is attached to TypesManager.Instance.Unload. Init sets it and
        /// Instance_Unload clears it, so at most one handler is attached at any time.
        /// </summary>
        static bool _inited;
        /// <summary>
        /// Each ItemType field below backs one property. Null means never read, read while the
        /// manager returned null, or cleared by an unload. In all three cases the next read of the
        /// property runs the lookup again.
        /// </summary>
        static ItemType _functionBlockFBD;
        static ItemType _functionBlockLD;
        static ItemType _functionBlockST;
        static ItemType _functionBlockSFC;
        static ItemType _programFBD;
        static ItemType _programST;
        static ItemType _programLD;
        static ItemType _programSFC;
        static ItemType _functionFBD;
        static ItemType _functionST;
        static ItemType _functionLD;
        static ItemType _POUType;
        static ItemType _POUDeclaration;
        static ItemType _POUUsage;
        static ItemType _programVar;
        static ItemType _localVar;
        static ItemType _connection;
        static ItemType _routePoint;
        static ItemType _contact;
        static ItemType _coil;
        static ItemType _powerLine;
        static ItemType _powerBranches;
        static ItemType _flowBrancheAND;
        static ItemType _flowBrancheOR;
        static ItemType _terminator;
        static ItemType _jump;
        static ItemType _step;
        static ItemType _start;
        static ItemType _actionUsage;
        static ItemType _conditionUsage;
        static ItemType _actionTypeFBD;
        static ItemType _actionTypeLD;
        static ItemType _actionTypeST;
        static ItemType _actionTypeSFC;
        static ItemType _conditionTypeFBD;
        static ItemType _conditionTypeLD;
        static ItemType _conditionTypeST;
        static ItemType _conditionsOr;
        static ItemType _conditionsAnd;
        static ItemType _structField;
        static ItemType _arrayField;
        static ItemType _varContainer;
        static ItemType _programParam;
        static ItemType _task;
        static ItemType _pouTask;
        static ItemType _userType;
        static ItemType _struct;
        static ItemType _array;
        static ItemType _range;
        static ItemType _userString;
        static ItemType _enum;
        static ItemType _derived;
        static ItemType _dimension;
        static ItemType _baseDataType;
        static ItemType _enumValue;
        static ItemType _attribute;
        static ItemType _flow;
        static ItemType _usageParam;
        static ItemType _declarationParam;
        static ItemType _POUUsageParametersNode;
        static ItemType _POUParametersNode;
        static ItemType _POUDeclarationParametersNode;
        static ItemType _POUDeclarationNode;
        static ItemType _POUDeclarationInObjectParametersNode;
        static ItemType _systemVarRef;
        static ItemType _programs;
        static ItemType _POUDeclarationInObject;
        static ItemType _POUDeclarationInObjectInstance;
        static ItemType _objectInstance;
        static ItemType _alarmUsage;
        static ItemType _baseAlarmType;
        /// <summary>
        /// These two hold System.Type values from ResolveType, not framework TypeBase values. The
        /// reflection reset in Instance_Unload therefore skips them, and they keep their values
        /// across an unload.
        /// </summary>
        static System.Type _projectManagerServiceType;
        static System.Type _varContextDebugServiceType;
        static ItemType _alarmVar;
        static ItemType _systemBaseInstance;
        static ItemType _systemBaseType;
        static ItemType _scaleType;
        static ItemType _archiveTemplateType;
        static ItemType _scaleAIType;
        static ItemType _scaleDIType;
        static ItemType _scaleVar;
        /// <summary>
        /// The only visual-type cache in the class; it is filled through GetVisualType instead of
        /// GetItemType.
        /// </summary>
        static VisualType _POUUsageIO;
        static ItemType _objectOrTagBase;
        static ItemType _object;
        static ItemType _сhannel;
        static ItemType _externalChannel;

        /// <summary>
        /// Attaches the unload handler on first use and again after each unload. Every caching
        /// getter calls it before reading its field, so a handler is attached whenever a value is
        /// about to be cached. That lets the next unload reach any ItemType cached from now on.
        /// </summary>
        static void Init()
        {
            if (!_inited)
            {
                // The flag is set before subscribing, and only this branch subscribes. Repeated
                // calls therefore add no second handler. For example, ten reads of different
                // properties produce one subscription.
                _inited = true;
                TypesManager.Instance.Unload += Instance_Unload;

            }
        }

        /// <summary>
        /// Runs when the type manager raises Unload. It drops the cached framework types so that
        /// each getter asks the manager again on its next read, instead of returning a reference
        /// obtained before the unload.
        /// </summary>
        static void Instance_Unload(object sender, EventArgs e)
        {
            // Clearing the flag together with the unsubscribe on the next line keeps them in step.
            // The next Init then sees false and subscribes exactly once. Without the unsubscribe,
            // that call would add a second handler, and the reset would run twice per unload.
            _inited = false;
            TypesManager.Instance.Unload -= Instance_Unload;
            // NonPublic combined with Static returns the private static fields declared on this
            // class, which is where every cache lives. A new cache field added here is reset by
            // this loop without any edit to it.
            foreach (var fi in typeof(SchemeTypes).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
            {
                // A field is cleared only if its declared type is TypeBase or derives from it.
                // _inited is a bool, and the two System.Type caches are runtime types, so all
                // three are skipped. SetValue with a null target is how reflection writes a static
                // field.
                if (typeof(AlvaVio.Framework.Core.DataModel.Types.TypeBase).IsAssignableFrom(fi.FieldType))
                    fi.SetValue(null, null);
            }
        }
        #endregion
        #region properties
        /// <summary>
        /// Атрибут
        /// </summary>
        public static ItemType Attribute
        {
            // Trace: the first read calls Init, finds _attribute null and asks the manager for
            // "SelbeLia.Attribute". Later reads return the stored reference without touching the
            // manager until an unload nulls the field.
            get
            {
                Init();
                if (_attribute == null)
                {
                    _attribute = TypesManager.Instance.GetItemType("SelbeLia.Attribute");
                }
                return _attribute;
            }
        }

        /// <summary>
        /// Resolved from the "SelbeLia.System" group, together with Channel, SystemVarRef,
        /// SystemBaseInstance and SystemBaseType. Each of these has its own field, so resolving one
        /// does not resolve the others.
        /// </summary>
        public static ItemType ExternalChannel
        {
            get
            {
                Init();
                if (_externalChannel == null)
                {
                    _externalChannel = TypesManager.Instance.GetItemType("SelbeLia.System.ExternalChannel");
                }
                return _externalChannel;
            }
        }

        /// <summary>
        /// Тип дериватива: Функциональный блок FBD
        /// </summary>
        public static ItemType FunctionBlockFBD
        {
            // One of four function block variants (FBD, ST, LD and SFC). Each variant has its own
            // field and is looked up only when its own property is read.
            get
            {
                Init();
                if (_functionBlockFBD == null)
                    _functionBlockFBD = TypesManager.Instance.GetItemType("SelbeLia.Program.FunctionBlockFBD");
                return _functionBlockFBD;
            }
        }

        /// <summary>
        /// Тип дериватива: Функциональный блок ST
        /// </summary>
        public static ItemType FunctionBlockST
        {
            // Reading this variant leaves the other function block fields untouched. After an
            // unload, each one is resolved again only on its own next read.
            get
            {
                Init();
                if (_functionBlockST == null)
                    _functionBlockST = TypesManager.Instance.GetItemType("SelbeLia.Program.FunctionBlockST");
                return _functionBlockST;
            }
        }

        /// <summary>
        /// Тип дериватива: Функциональный блок LD
        /// </summary>
        public static ItemType FunctionBlockLD
        {
            get
            {
                Init();
                if (_functionBlockLD == null)
                    _functionBlockLD = TypesManager.Instance.GetItemType("SelbeLia.Program.FunctionBlockLD");
                return _functionBlockLD;
            }
        }

        /// <summary>
        /// Тип дериватива: Функциональный блок SFC
        /// </summary>
        public static ItemType FunctionBlockSFC
        {
            get
            {
                Init();
                if (_functionBlockSFC == null)
                    _functionBlockSFC = TypesManager.Instance.GetItemType("SelbeLia.Program.FunctionBlockSFC");
                return _functionBlockSFC;
            }
        }

        /// <summary>
        /// Action types come in four variants here (FBD, ST, LD and SFC). Their keys share the
        /// prefix "SelbeLia.Program.ActionType." and end in the language segment.
        /// </summary>
        public static ItemType ActionTypeFBD
        {
            get
            {
                Init();
                if (_actionTypeFBD == null)
                {
                    _actionTypeFBD = TypesManager.Instance.GetItemType("SelbeLia.Program.ActionType.FBD");
                }
                return _actionTypeFBD;
            }
        }

        /// <summary>
        /// Resolved by name through ResolveType into a System.Type rather than an ItemType. This
        /// cache is not a TypeBase field, so an unload does not clear it. After the first non-null
        /// result, the same Type is returned for the rest of the process.
        /// </summary>
        public static System.Type ProjectManagerServiceType
        {
            get
            {
                Init();
                // A null from ResolveType is not stored, so a read made before the service type
                // can be resolved simply retries on the next read.
                if (_projectManagerServiceType == null)
                {
                    _projectManagerServiceType = TypesManager.Instance.ResolveType("ProjectManagerService");
                }
                return _projectManagerServiceType;
            }
        }

        /// <summary>
        /// Behaves like ProjectManagerServiceType: it is resolved through ResolveType and kept
        /// across unloads, because the reset loop only clears TypeBase fields.
        /// </summary>
        public static System.Type VarContextDebugServiceType
        {
            get
            {
                Init();
                if (_varContextDebugServiceType == null)
                {
                    _varContextDebugServiceType = TypesManager.Instance.ResolveType("VarContextDebugService");
                }
                return _varContextDebugServiceType;
            }
        }

        public static ItemType ActionTypeST
        {
            get
            {
                Init();
                if (_actionTypeST == null)
                {
                    _actionTypeST = TypesManager.Instance.GetItemType("SelbeLia.Program.ActionType.ST");
                }
                return _actionTypeST;
            }
        }

        public static ItemType ActionTypeLD
        {
            get
            {
                Init();
                if (_actionTypeLD == null)
                {
                    _actionTypeLD = TypesManager.Instance.GetItemType("SelbeLia.Program.ActionType.LD");
                }
                return _actionTypeLD;
            }
        }

        /// <summary>
        /// In this class the SFC variant exists for action types, function blocks and programs, but
        /// not for condition types or functions.
        /// </summary>
        public static ItemType ActionTypeSFC
        {
            get
            {
                Init();
                if (_actionTypeSFC == null)
                {
                    _actionTypeSFC = TypesManager.Instance.GetItemType("SelbeLia.Program.ActionType.SFC");
                }
                return _actionTypeSFC;
            }
        }

        /// <summary>
        /// Condition types have three variants here (FBD, ST and LD). Their keys share the prefix
        /// "SelbeLia.Program.ConditionType.".
        /// </summary>
        public static ItemType ConditionTypeFBD
        {
            get
            {
                Init();
                if (_conditionTypeFBD == null)
                {
                    _conditionTypeFBD = TypesManager.Instance.GetItemType("SelbeLia.Program.ConditionType.FBD");
                }
                return _conditionTypeFBD;
            }
        }

        public static ItemType ConditionTypeST
        {
            get
            {
                Init();
                if (_conditionTypeST == null)
                {
                    _conditionTypeST = TypesManager.Instance.GetItemType("SelbeLia.Program.ConditionType.ST");
                }
                return _conditionTypeST;
            }
        }

        public static ItemType ConditionTypeLD
        {
            get
            {
                Init();
                if (_conditionTypeLD == null)
                {
                    _conditionTypeLD = TypesManager.Instance.GetItemType("SelbeLia.Program.ConditionType.LD");
                }
                return _conditionTypeLD;
            }
        }

        /// <summary>
        /// Тип дериватива: Программа FBD
        /// </summary>
        public static ItemType ProgramFBD
        {
            // Programs, like function blocks, have all four language variants. Each key sits under
            // "SelbeLia.Program." with the variant as its suffix.
            get
            {
                Init();
                if (_programFBD == null)
                    _programFBD = TypesManager.Instance.GetItemType("SelbeLia.Program.ProgramFBD");
                return _programFBD;
            }
        }

        /// <summary>
        /// Тип дериватива: Программа LD
        /// </summary>
        public static ItemType ProgramLD
        {
            get
            {
                Init();
                if (_programLD == null)
                    _programLD = TypesManager.Instance.GetItemType("SelbeLia.Program.ProgramLD");
                return _programLD;
            }
        }

        /// <summary>
        /// Тип дериватива: Программа SFC
        /// </summary>
        public static ItemType ProgramSFC
        {
            get
            {
                Init();
                if (_programSFC == null)
                    _programSFC = TypesManager.Instance.GetItemType("SelbeLia.Program.ProgramSFC");
                return _programSFC;
            }
        }

        /// <summary>
        /// Тип дериватива: Программа ST
        /// </summary>
        public static ItemType ProgramST
        {
            // Trace across an unload: the first read caches the type and Init subscribes. When
            // Unload fires, _programST is nulled and _inited becomes false. The next read
            // re-subscribes through Init, finds the field null and looks the type up again.
            get
            {
                Init();
                if (_programST == null)
                    _programST = TypesManager.Instance.GetItemType("SelbeLia.Program.ProgramST");
                return _programST;
            }
        }

        /// <summary>
        /// Тип дериватива: Функция ST
        /// </summary>
        public static ItemType FunctionST
        {
            // Functions have FBD, ST and LD variants only; no SFC function property is defined in
            // this class.
            get
            {
                Init();
                if (_functionST == null)
                    _functionST = TypesManager.Instance.GetItemType("SelbeLia.Program.FunctionST");
                return _functionST;
            }
        }

        /// <summary>
        /// Тип дериватива: Функция LD
        /// </summary>
        public static ItemType FunctionLD
        {
            get
            {
                Init();
                if (_functionLD == null)
                    _functionLD = TypesManager.Instance.GetItemType("SelbeLia.Program.FunctionLD");
                return _functionLD;
            }
        }

        /// <summary>
        /// Тип дериватива: Функция FBD
        /// </summary>
        public static ItemType FunctionFBD
        {
            get
            {
                Init();
                if (_functionFBD == null)
                    _functionFBD = TypesManager.Instance.GetItemType("SelbeLia.Program.FunctionFBD");
                return _functionFBD;
            }
        }

        /// <summary>
        /// Тип дериватива: Используемая программа
        /// </summary>
        public static ItemType POUType
        {
            // The key "SelbeLia.Program.POUType" matches the property name. The declaration and
            // usage properties below use keys that differ from their names.
            get
            {
                Init();
                if (_POUType == null)
                    _POUType = TypesManager.Instance.GetItemType("SelbeLia.Program.POUType");
                return _POUType;
            }
        }

        /// <summary>
        /// Тип элемента: Объявление используемых программ
        /// </summary>
        public static ItemType POUDeclaration
        {
            // The property name drops the "Type" segment that its key
            // "SelbeLia.Program.POUTypeDeclaration" contains. Search by the key, not the property
            // name, when tracing where this type is stored.
            get
            {
                Init();
                if (_POUDeclaration == null)
                    _POUDeclaration = TypesManager.Instance.GetItemType("SelbeLia.Program.POUTypeDeclaration");
                return _POUDeclaration;
            }
        }

        /// <summary>
        /// Тип элемента: Объявление экземпляра программы в модуле
        /// </summary>
        public static ItemType POUDeclarationInObjectInstance
        {
            get
            {
                Init();
                // The property is named POUDeclarationInObjectInstance, but it is bound to
                // "SelbeLia.Program.ProgramInObjectInstance".
                if (_POUDeclarationInObjectInstance == null)
                    _POUDeclarationInObjectInstance = TypesManager.Instance.GetItemType("SelbeLia.Program.ProgramInObjectInstance");
                return _POUDeclarationInObjectInstance;
            }
        }

        /// <summary>
        /// Тип элемента: Объявление используемых программ в модулях
        /// </summary>
        public static ItemType POUDeclarationInObject
        {
            // Separate from POUDeclaration and from POUDeclarationInObjectInstance; the three hold
            // different catalogue types in different fields.
            get
            {
                Init();
                if (_POUDeclarationInObject == null)
                    _POUDeclarationInObject = TypesManager.Instance.GetItemType("SelbeLia.Program.POUDeclarationInObject");
                return _POUDeclarationInObject;
            }
        }

        /// <summary>
        /// Тип элемента: Использование программы
        /// </summary>
        public static ItemType POUUsage
        {
            // As with POUDeclaration, the key "SelbeLia.Program.POUTypeUsage" contains a "Type"
            // segment that the property name leaves out.
            get
            {
                Init();
                if (_POUUsage == null)
                    _POUUsage = TypesManager.Instance.GetItemType("SelbeLia.Program.POUTypeUsage");
                return _POUUsage;
            }
        }

        /// <summary>
        /// Тип элемента: Контейнер для объявления переменных
        /// </summary>
        public static ItemType VarContainer
        {
            // Resolved lazily like the rest. A null result from the manager leaves _varContainer
            // null, so the next read tries again.
            get
            {
                Init();
                if (_varContainer == null)
                    _varContainer = TypesManager.Instance.GetItemType("SelbeLia.Program.VarContainer");
                return _varContainer;
            }
        }

        /// <summary>
        /// Returns the framework's common variable type directly. It does not call Init and keeps
        /// no cache of its own, so the unload reset has no effect on it. It differs from
        /// ProgramVar, which is the catalogue type named "SelbeLia.Program.Var".
        /// </summary>
        public static ItemType Var
        {
            get
            {
                return AlvaVio.Framework.Core.Common.CommonItems.Var;
            }
        }

        /// <summary>
        /// Тип элемента: Переменная
        /// </summary>
        public static ItemType ProgramVar
        {
            // The key ends in ".Var", but it is a separate type from the framework type returned
            // by Var. Code comparing types must pick the one it means.
            get
            {
                Init();
                if (_programVar == null)
                    _programVar = TypesManager.Instance.GetItemType("SelbeLia.Program.Var");
                return _programVar;
            }
        }

        /// <summary>
        /// Тип элемента: Локальная переменная
        /// </summary>
        public static ItemType LocalVar
        {
            // Distinct from ProgramVar: it has its own key under "SelbeLia.Program" and its own
            // cache.
            get
            {
                Init();
                if (_localVar == null)
                    _localVar = TypesManager.Instance.GetItemType("SelbeLia.Program.LocalVar");
                return _localVar;
            }
        }

        /// <summary>
        /// Its key is "SelbeLia.Program.Param". The "Program" in the property name corresponds to
        /// the key's group segment, not to a separate word in the type name.
        /// </summary>
        public static ItemType ProgramParam
        {
            get
            {
                Init();
                if (_programParam == null)
                    _programParam = TypesManager.Instance.GetItemType("SelbeLia.Program.Param");
                return _programParam;
            }
        }

        /// <summary>
        /// UsageParam and DeclarationParam are separate catalogue types with separate caches;
        /// reading one leaves the other unresolved.
        /// </summary>
        public static ItemType UsageParam
        {
            get
            {
                Init();
                if (_usageParam == null)
                    _usageParam = TypesManager.Instance.GetItemType("SelbeLia.Program.UsageParam");
                return _usageParam;
            }
        }

        public static ItemType DeclarationParam
        {
            get
            {
                Init();
                if (_declarationParam == null)
                    _declarationParam = TypesManager.Instance.GetItemType("SelbeLia.Program.DeclarationParam");
                return _declarationParam;
            }
        }

        /// <summary>
        /// Тип элемента: Соединительная линия
        /// </summary>
        public static ItemType Connection
        {
            // Each of the diagram element types from here to ConditionUsage follows the same
            // pattern: Init, a null test on its own field, then one GetItemType call under
            // "SelbeLia.Program".
            get
            {
                Init();
                if (_connection == null)
                    _connection = TypesManager.Instance.GetItemType("SelbeLia.Program.Connection");
                return _connection;
            }
        }

        /// <summary>
        /// Тип элемента: Точка поворота
        /// </summary>
        public static ItemType RoutePoint
        {
            // Resolved independently of Connection; having one cached says nothing about whether
            // the other has been read.
            get
            {
                Init();
                if (_routePoint == null)
                    _routePoint = TypesManager.Instance.GetItemType("SelbeLia.Program.RoutePoint");
                return _routePoint;
            }
        }

        /// <summary>
        /// Тип элемента: Контакт
        /// </summary>
        public static ItemType Contact
        {
            // Contact, Coil, PowerLine and PowerBranch are four unrelated lookups, and each costs
            // one manager call on its first read after load or unload.
            get
            {
                Init();
                if (_contact == null)
                    _contact = TypesManager.Instance.GetItemType("SelbeLia.Program.Contact");
                return _contact;
            }
        }

        /// <summary>
        /// Тип элемента: Катушка
        /// </summary>
        public static ItemType Coil
        {
            get
            {
                Init();
                if (_coil == null)
                    _coil = TypesManager.Instance.GetItemType("SelbeLia.Program.Coil");
                return _coil;
            }
        }

        /// <summary>
        /// Тип элемента: Линия тока
        /// </summary>
        public static ItemType PowerLine
        {
            get
            {
                Init();
                if (_powerLine == null)
                    _powerLine = TypesManager.Instance.GetItemType("SelbeLia.Program.PowerLine");
                return _powerLine;
            }
        }

        /// <summary>
        /// Тип элемента: Ветка контактных схем
        /// </summary>
        public static ItemType PowerBranch
        {
            // The backing field is named _powerBranches, but it holds the single type keyed
            // "SelbeLia.Program.PowerBranch".
            get
            {
                Init();
                if (_powerBranches == null)
                    _powerBranches = TypesManager.Instance.GetItemType("SelbeLia.Program.PowerBranch");
                return _powerBranches;
            }
        }

        /// <summary>
        /// Тип элемента: Блок выполнения
        /// </summary>
        public static ItemType Flow
        {
            get
            {
                Init();
                if (_flow == null)
                    _flow = TypesManager.Instance.GetItemType("SelbeLia.Program.Flow");
                return _flow;
            }
        }

        /// <summary>
        /// Тип элемента: Ветка выполнения И
        /// </summary>
        public static ItemType FlowBranchAND
        {
            // The AND and OR branch keys share the prefix "SelbeLia.Program.FlowBranch." and
            // differ only in the last segment. Each has its own cache.
            get
            {
                Init();
                if (_flowBrancheAND == null)
                    _flowBrancheAND = TypesManager.Instance.GetItemType("SelbeLia.Program.FlowBranch.AND");
                return _flowBrancheAND;
            }
        }

        /// <summary>
        /// Тип элемента: Ветка выполнения ИЛИ
        /// </summary>
        public static ItemType FlowBranchOR
        {
            get
            {
                Init();
                if (_flowBrancheOR == null)
                    _flowBrancheOR = TypesManager.Instance.GetItemType("SelbeLia.Program.FlowBranch.OR");
                return _flowBrancheOR;
            }
        }

        /// <summary>
        /// Тип элемента: Блок окончания выполнения
        /// </summary>
        public static ItemType Terminator
        {
            // Terminator, Jump, Step and Start are each cached in their own field, so an unload
            // clears all four at once and each is re-resolved on its own next read.
            get
            {
                Init();
                if (_terminator == null)
                    _terminator = TypesManager.Instance.GetItemType("SelbeLia.Program.Terminator");
                return _terminator;
            }
        }

        /// <summary>
        /// Тип элемента: Переход к шагу
        /// </summary>
        public static ItemType Jump
        {
            get
            {
                Init();
                if (_jump == null)
                    _jump = TypesManager.Instance.GetItemType("SelbeLia.Program.Jump");
                return _jump;
            }
        }

        /// <summary>
        /// Тип элемента: Состояние(шаг)
        /// </summary>
        public static ItemType Step
        {
            get
            {
                Init();
                if (_step == null)
                    _step = TypesManager.Instance.GetItemType("SelbeLia.Program.Step");
                return _step;
            }
        }

        /// <summary>
        /// Тип элемента: Начальное состояние (шаг)
        /// </summary>
        public static ItemType Start
        {
            get
            {
                Init();
                if (_start == null)
                    _start = TypesManager.Instance.GetItemType("SelbeLia.Program.Start");
                return _start;
            }
        }

        /// <summary>
        /// Тип элемента: Использование действия
        /// </summary>
        public static ItemType ActionUsage
        {
            // ActionUsage and ConditionUsage pair with the ActionType and ConditionType families,
            // but they are separate keys with separate caches.
            get
            {
                Init();
                if (_actionUsage == null)
                    _actionUsage = TypesManager.Instance.GetItemType("SelbeLia.Program.ActionUsage");
                return _actionUsage;
            }
        }

        /// <summary>
        /// Тип элемента: Использование условия
        /// </summary>
        public static ItemType ConditionUsage
        {
            get
            {
                Init();
                if (_conditionUsage == null)
                    _conditionUsage = TypesManager.Instance.GetItemType("SelbeLia.Program.ConditionUsage");
                return _conditionUsage;
            }
        }

        /// <summary>
        /// Conditions.OR and Conditions.AND parallel FlowBranch.OR and FlowBranch.AND, but they are
        /// distinct keys resolved to distinct cached types.
        /// </summary>
        public static ItemType ConditionsOr
        {
            get
            {
                Init();
                if (_conditionsOr == null)
                    _conditionsOr = TypesManager.Instance.GetItemType("SelbeLia.Program.Conditions.OR");
                return _conditionsOr;
            }
        }

        public static ItemType ConditionsAnd
        {
            get
            {
                Init();
                if (_conditionsAnd == null)
                    _conditionsAnd = TypesManager.Instance.GetItemType("SelbeLia.Program.Conditions.AND");
                return _conditionsAnd;
            }
        }

        /// <summary>
        /// Keyed under "SelbeLia.Struct", a different group from the "SelbeLia.Types.Struct" used
        /// by the Struct property.
        /// </summary>
        public static ItemType StructField
        {
            get
            {
                Init();
                if (_structField == null)
                    _structField = TypesManager.Instance.GetItemType("SelbeLia.Struct.Field");
                return _structField;
            }
        }

        /// <summary>
        /// Unlike StructField, this descriptor lives under "SelbeLia.Var", not "SelbeLia.Struct".
        /// </summary>
        public static ItemType ArrayField
        {
            get
            {
                Init();
                if (_arrayField == null)
                    _arrayField = TypesManager.Instance.GetItemType("SelbeLia.Var.ArrayField");
                return _arrayField;
            }
        }

        /// <summary>
        /// Its key is "SelbeLia.Types.DataType". The Types group also supplies UserType, Struct,
        /// Array, UserString, Range, Derived, Enum, Dimension and EnumValue, each with its own
        /// field.
        /// </summary>
        public static ItemType BaseDataType
        {
            get
            {
                Init();
                if (_baseDataType == null)
                    _baseDataType = TypesManager.Instance.GetItemType("SelbeLia.Types.DataType");
                return _baseDataType;
            }
        }

        /// <summary>
        /// Task and POUTask sit directly under "SelbeLia." rather than under "SelbeLia.Program.".
        /// </summary>
        public static ItemType Task
        {
            get
            {
                Init();
                if (_task == null)
                    _task = TypesManager.Instance.GetItemType("SelbeLia.Task");
                return _task;
            }
        }

        public static ItemType POUTask
        {
            get
            {
                Init();
                if (_pouTask == null)
                    _pouTask = TypesManager.Instance.GetItemType("SelbeLia.POUTask");
                return _pouTask;
            }
        }

        public static ItemType UserType
        {
            get
            {
                Init();
                if (_userType == null)
                    _userType = TypesManager.Instance.GetItemType("SelbeLia.Types.UserType");
                return _userType;
            }
        }

        public static ItemType Struct
        {
            get
            {
                Init();
                if (_struct == null)
                    _struct = TypesManager.Instance.GetItemType("SelbeLia.Types.Struct");
                return _struct;
            }
        }

        /// <summary>
        /// Inside this class the simple name Array refers to this property, not to System.Array.
        /// Code here that needs the runtime class must write System.Array.
        /// </summary>
        public static ItemType Array
        {
            get
            {
                Init();
                if (_array == null)
                    _array = TypesManager.Instance.GetItemType("SelbeLia.Types.Array");
                return _array;
            }
        }

        public static ItemType UserString
        {
            get
            {
                Init();
                if (_userString == null)
                    _userString = TypesManager.Instance.GetItemType("SelbeLia.Types.UserString");
                return _userString;
            }
        }

        /// <summary>
        /// The property is named Range, but it is bound to the catalogue type
        /// "SelbeLia.Types.SubrangeSigned".
        /// </summary>
        public static ItemType Range
        {
            get
            {
                Init();
                if (_range == null)
                    _range = TypesManager.Instance.GetItemType("SelbeLia.Types.SubrangeSigned");
                return _range;
            }
        }

        public static ItemType Derived
        {
            get
            {
                Init();
                if (_derived == null)
                    _derived = TypesManager.Instance.GetItemType("SelbeLia.Types.Derived");
                return _derived;
            }
        }

        /// <summary>
        /// Inside this class the simple name Enum refers to this property, not to System.Enum, so
        /// the runtime class must be written in full here.
        /// </summary>
        public static ItemType Enum
        {
            get
            {
                Init();
                if (_enum == null)
                    _enum = TypesManager.Instance.GetItemType("SelbeLia.Types.Enum");
                return _enum;
            }
        }

        public static ItemType Dimension
        {
            get
            {
                Init();
                if (_dimension == null)
                    _dimension = TypesManager.Instance.GetItemType("SelbeLia.Types.Dimension");
                return _dimension;
            }
        }

        /// <summary>
        /// Separate from Enum: the enum type and its values use different keys and different
        /// caches.
        /// </summary>
        public static ItemType EnumValue
        {
            get
            {
                Init();
                if (_enumValue == null)
                    _enumValue = TypesManager.Instance.GetItemType("SelbeLia.Types.EnumValue");
                return _enumValue;
            }
        }

        /// <summary>
        /// Also under "SelbeLia.System". Being an ItemType field, it is cleared on unload, unlike
        /// the System.Type caches.
        /// </summary>
        public static ItemType SystemVarRef
        {
            get
            {
                Init();
                if (_systemVarRef == null)
                    _systemVarRef = TypesManager.Instance.GetItemType("SelbeLia.System.VarRef");
                return _systemVarRef;
            }
        }

        /// <summary>
        /// Resolved lazily on first read; until then no lookup for "SelbeLia.Program.Programs" is
        /// made.
        /// </summary>
        public static ItemType Programs
        {
            get
            {
                Init();
                if (_programs == null)
                    _programs = TypesManager.Instance.GetItemType("SelbeLia.Program.Programs");
                return _programs;
            }
        }

        /// <summary>
        /// AlarmUsage and BaseAlarmType sit directly under "SelbeLia.", while AlarmVar uses the key
        /// "SelbeLia.Alarm.Var".
        /// </summary>
        public static ItemType AlarmUsage
        {
            get
            {
                Init();
                if (_alarmUsage == null)
                    _alarmUsage = TypesManager.Instance.GetItemType("SelbeLia.AlarmUsage");
                return _alarmUsage;
            }
        }

        /// <summary>
        /// Its key sits directly under "SelbeLia.". It is a separate type from Object and
        /// ObjectOrTagBase, each cached on its own.
        /// </summary>
        public static ItemType ObjectInstance
        {
            get
            {
                Init();
                if (_objectInstance == null)
                    _objectInstance = TypesManager.Instance.GetItemType("SelbeLia.ObjectInstance");
                return _objectInstance;
            }
        }

        public static ItemType BaseAlarmType
        {
            get
            {
                Init();
                if (_baseAlarmType == null)
                    _baseAlarmType = TypesManager.Instance.GetItemType("SelbeLia.BaseAlarmType");
                return _baseAlarmType;
            }
        }

        public static ItemType AlarmVar
        {
            get
            {
                Init();
                if (_alarmVar == null)
                    _alarmVar = TypesManager.Instance.GetItemType("SelbeLia.Alarm.Var");
                return _alarmVar;
            }
        }

        /// <summary>
        /// First of five node types: POUParametersNode, POUUsageParametersNode,
        /// POUDeclarationParametersNode, POUDeclarationNode and
        /// POUDeclarationInObjectParametersNode. Each is cached separately under
        /// "SelbeLia.Program".
        /// </summary>
        public static ItemType POUParametersNode
        {
            get
            {
                Init();
                if (_POUParametersNode == null)
                    _POUParametersNode = TypesManager.Instance.GetItemType("SelbeLia.Program.POUParametersNode");
                return _POUParametersNode;
            }
        }

        public static ItemType POUUsageParametersNode
        {
            get
            {
                Init();
                if (_POUUsageParametersNode == null)
                    _POUUsageParametersNode = TypesManager.Instance.GetItemType("SelbeLia.Program.POUUsageParametersNode");
                return _POUUsageParametersNode;
            }
        }

        public static ItemType POUDeclarationParametersNode
        {
            get
            {
                Init();
                if (_POUDeclarationParametersNode == null)
                    _POUDeclarationParametersNode = TypesManager.Instance.GetItemType("SelbeLia.Program.POUDeclarationParametersNode");
                return _POUDeclarationParametersNode;
            }
        }

        public static ItemType POUDeclarationNode
        {
            get
            {
                Init();
                if (_POUDeclarationNode == null)
                    _POUDeclarationNode = TypesManager.Instance.GetItemType("SelbeLia.Program.POUDeclarationNode");
                return _POUDeclarationNode;
            }
        }

        /// <summary>
        /// Each of these node properties resolves only its own key. A caller needing several node
        /// types pays one manager call per type on first use.
        /// </summary>
        public static ItemType POUDeclarationInObjectParametersNode
        {
            get
            {
                Init();
                if (_POUDeclarationInObjectParametersNode == null)
                    _POUDeclarationInObjectParametersNode = TypesManager.Instance.GetItemType("SelbeLia.Program.POUDeclarationInObjectParametersNode");
                return _POUDeclarationInObjectParametersNode;
            }
        }

        /// <summary>
        /// SystemBaseInstance and SystemBaseType use adjacent keys in the "SelbeLia.System" group
        /// but are separate lookups.
        /// </summary>
        public static ItemType SystemBaseInstance
        {
            get
            {
                Init();
                if (_systemBaseInstance == null)
                    _systemBaseInstance = TypesManager.Instance.GetItemType("SelbeLia.System.BaseInstance");
                return _systemBaseInstance;
            }
        }

        public static ItemType SystemBaseType
        {
            get
            {
                Init();
                if (_systemBaseType == null)
                    _systemBaseType = TypesManager.Instance.GetItemType("SelbeLia.System.BaseType");
                return _systemBaseType;
            }
        }

        /// <summary>
        /// Тип элемента: Инжект параметров вызова программы (выполняаемый алгоритм)
        /// </summary>
        public static VisualType POUUsageIO
        {
            // Returns a VisualType obtained through GetVisualType. Whether the reset loop clears
            // this field depends on VisualType deriving from TypeBase.
            get
            {
                Init();
                if (_POUUsageIO == null)
                    _POUUsageIO = TypesManager.Instance.GetVisualType("SelbeLia.POUAlgoritm.Editor.POUUsage.IO");
                return _POUUsageIO;
            }
        }

        /// <summary>
        /// The Scale keys form a small group: "SelbeLia.Scale" itself plus AI, DI and Var beneath
        /// it. Each has its own field, so resolving the base resolves none of the children.
        /// </summary>
        public static ItemType ScaleType
        {
            get
            {
                Init();
                if (_scaleType == null)
                    _scaleType = TypesManager.Instance.GetItemType("SelbeLia.Scale");
                return _scaleType;
            }
        }

        /// <summary>
        /// Its key sits directly under "SelbeLia." and is cached in its own field, so it is
        /// re-resolved after each unload.
        /// </summary>
        public static ItemType ArchiveTemplateType
        {
            get
            {
                Init();
                if (_archiveTemplateType == null)
                    _archiveTemplateType = TypesManager.Instance.GetItemType("SelbeLia.ArchiveTemplate");
                return _archiveTemplateType;
            }
        }
        public static ItemType ScaleAIType
        {
            get
            {
                Init();
                if (_scaleAIType == null)
                    _scaleAIType = TypesManager.Instance.GetItemType("SelbeLia.Scale.AI");
                return _scaleAIType;
            }
        }

        public static ItemType ScaleDIType
        {
            get
            {
                Init();
                if (_scaleDIType == null)
                    _scaleDIType = TypesManager.Instance.GetItemType("SelbeLia.Scale.DI");
                return _scaleDIType;
            }
        }

        public static ItemType ScaleVar
        {
            get
            {
                Init();
                if (_scaleVar == null)
                    _scaleVar = TypesManager.Instance.GetItemType("SelbeLia.Scale.Var");
                return _scaleVar;
            }
        }

        /// <summary>
        /// Its key sits directly under "SelbeLia.". It is cached independently of Object, so
        /// resolving one does not resolve the other.
        /// </summary>
        public static ItemType ObjectOrTagBase
        {
            get
            {
                Init();
                if (_objectOrTagBase == null)
                    _objectOrTagBase = TypesManager.Instance.GetItemType("SelbeLia.ObjectOrTagBase");
                return _objectOrTagBase;
            }
        }

        /// <summary>
        /// Inside this class the simple name Object refers to this property; the keyword object
        /// still means System.Object.
        /// </summary>
        public static ItemType Object
        {
            get
            {
                Init();
                if (_object == null)
                    _object = TypesManager.Instance.GetItemType("SelbeLia.Object");
                return _object;
            }
        }

        /// <summary>
        /// Pairs with ExternalChannel in the "SelbeLia.System" group. The two have separate keys
        /// and separate caches.
        /// </summary>
        public static ItemType Channel
        {
            get
            {
                Init();
                if (_сhannel == null)
                    _сhannel = TypesManager.Instance.GetItemType("SelbeLia.System.Channel");
                return _сhannel;
            }
        }
        #endregion
    }
}
