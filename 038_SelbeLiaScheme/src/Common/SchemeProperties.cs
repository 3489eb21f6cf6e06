/*
 * Supplies the key strings of scheme program properties and lazily resolved PropertyType
 * descriptors, each cached in a private static field after its first lookup through
 * TypesManager.Instance.GetPropertyType. Every typed getter first calls Init, which attaches
 * Instance_Unload to TypesManager.Instance.Unload once per load cycle. When Unload fires, the
 * handler clears the flag, detaches itself and uses reflection to null every private static field
 * whose type is assignable to TypeBase. Any descriptor cleared this way is looked up again on its
 * next access. The string keys are plain constants or static fields and take no part in this
 * cache.
 */
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Messages;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;
using System;
using System.Windows;
using System.Windows.Interop;

namespace SelbeLia.Scheme.Common
{
    /// <summary>
    /// Класс свойств Схемы
    /// </summary>
    public class SchemeProperties
    {
        #region Локальные переменные

        /// <summary>
        /// Cache for Historizing, declared apart from the other caches. The reflection-based reset
        /// in Instance_Unload finds it by type, not by name, so it is cleared along with the rest.
        /// </summary>
        private static PropertyType _historizing;
        /// <summary>
        /// True while Instance_Unload is attached to TypesManager.Instance.Unload. Init sets it and
        /// Instance_Unload clears it, so repeated getter calls between unloads add no extra
        /// handlers. Being a bool, it is skipped by the TypeBase check in the reset loop, which is
        /// why the handler clears it explicitly.
        /// </summary>
        private static bool _inited;

        #endregion Локальные переменные

        #region Ключи

        #region Влияющие на логику поведения Конфигуратора

        /// <summary>
        /// Keys of program properties, kept as compile-time constants. Unlike the static string
        /// fields further down, their values are inlined into any assembly that references them, so
        /// changing one requires rebuilding those callers.
        /// </summary>
        public const string STAlgoritm                = "SelbeLia.Program.AlgoritmST";
        public const string STHeader                  = "SelbeLia.Program.HeaderST";

        /// <summary>
        /// Further constant program-property keys, all under the SelbeLia.Program prefix. This
        /// class resolves none of them to a PropertyType; they are only exposed as strings.
        /// </summary>
        public const string BreakedConnectionProperty = "SelbeLia.Program.BreakedConnection";
        public const string ShowOnlyConnected         = "SelbeLia.Program.ShowOnlyConnected";
        public const string IsDebugValuesEnabled      = "SelbeLia.Program.IsDebugValuesEnabled";
        public const string ShowOnlySelectedConditions = "SelbeLia.Program.ShowOnlySelectedConditions";
        public const string ShowOnlySelectedActions   = "SelbeLia.Program.ShowOnlySelectedActions";
        public const string ContactTypeProperty       = "SelbeLia.Program.ContactType";
        public const string CoilTypeProperty          = "SelbeLia.Program.CoilType";
        public const string MinTimeProperty           = "SelbeLia.Program.MinTime";

        #endregion Влияющие на логику поведения Конфигуратора

        #region Локальные переменные

        /// <summary>
        /// Caches behind the typed getters below. Each stays null until its getter first runs and
        /// is reset to null by Instance_Unload. A lookup that returns null leaves its field null,
        /// so that lookup is repeated on every access.
        /// </summary>
        private static PropertyType _isInverse;
        private static PropertyType _accessType;
        private static PropertyType _rWAccessType;
        private static PropertyType _localAccessType;
        private static PropertyType _varType;
        private static PropertyType _modifierType;
        private static PropertyType _at;
        private static PropertyType _edgeType;
        private static PropertyType _initialValue;
        private static PropertyType _taskPriority;
        private static PropertyType _taskPeriod;
        private static PropertyType _dimensionLength;
        private static PropertyType _length;
        private static PropertyType _dimensionStart;
        private static PropertyType _subrangeFrom;
        private static PropertyType _subrangeTill;
        private static PropertyType _connectionModifier;
        private static PropertyType _isTerminated;
        private static PropertyType _terminatePosition;
        private static PropertyType _leftBranchMargin;
        private static PropertyType _rightBranchMargin;
        private static PropertyType _startLeftBranchMargin;
        private static PropertyType _startRightBranchMargin;

        #endregion Локальные переменные

        #region Используемые Свойства IL: Capability-0

        /// <summary>
        /// A public static field rather than a const, so callers read its current value at run time
        /// instead of having it inlined. It is also excluded from the unload reset, which only
        /// scans non-public fields.
        /// </summary>
        public static string IsExternalProperty = "SelbeLia.Program.IsExternal";

        #endregion

        #region Используемые Свойства Logic

        /// <summary>
        /// Logic-related property keys. Like IsExternalProperty, they are public static strings, so
        /// the NonPublic reflection scan in Instance_Unload never touches them.
        /// </summary>
        public static string ProgramAttributesProperty = "SelbeLia.Program.Attributes";
        public static string ExecutePlaceProperty      = "SelbeLia.Program.ExecutePlace";
        public static string FBExecuteTypeProperty     = "SelbeLia.Program.FBExecuteType";
        public static string ObjectDisableExecutionProperty = "SelbeLia.Program.DisableExecution";
        public static string ExecuteTypeProperty       = "SelbeLia.Program.ExecuteType";
        public static string ObjectExecuteTypeProperty = "SelbeLia.Program.ObjectExecuteType";

        /// <summary>
        /// Keys for an action's usage modifier and time, kept with the Logic keys above.
        /// </summary>
        public static string ActionModifier            = "SelbeLia.Program.ActionUsageModifier";
        public static string ActionTime                = "SelbeLia.Program.ActionUsageTime";

        #endregion Используемые Свойства Logic

        #endregion

        #region Типы

        /// <summary>
        /// Reference pattern for every typed getter here. On the first call, Init subscribes to
        /// Unload, _isInverse is found null, "SelbeLia.Var.IsInverse" is resolved and the result
        /// stored. Later calls return that same instance until an Unload resets the field, after
        /// which the next call resolves it again.
        /// </summary>
        public static PropertyType IsInverse
        {
            get
            {
                // Init runs before anything is cached so that whatever this getter stores is
                // covered by the unload reset. Without it, a descriptor from an unloaded type
                // catalogue could be handed out indefinitely.
                Init();
                if (_isInverse == null)
                {
                    // The lookup result is stored as returned. If it is null, the check above
                    // stays true, and each later access repeats the lookup.
                    _isInverse = TypesManager.Instance.GetPropertyType("SelbeLia.Var.IsInverse");
                }
                return _isInverse;
            }
        }

        /// <summary>
        /// AccessType, RWAccessType and LocalAccessType each have their own key and cache field, so
        /// resolving one does not resolve or replace the others.
        /// </summary>
        public static PropertyType AccessType
        {
            get
            {
                Init();
                if (_accessType == null)
                {
                    _accessType = TypesManager.Instance.GetPropertyType("SelbeLia.Var.AccessType");
                }
                return _accessType;
            }
        }

        public static PropertyType RWAccessType
        {
            get
            {
                Init();
                if (_rWAccessType == null)
                {
                    _rWAccessType = TypesManager.Instance.GetPropertyType("SelbeLia.Var.RWAccessType");
                }
                return _rWAccessType;
            }
        }

        /// <summary>
        /// Follows the same lazy pattern, but backs onto _historizing, which is declared in the
        /// first field region.
        /// </summary>
        public static PropertyType Historizing
        {
            get
            {
                Init();
                if (_historizing == null)
                {
                    _historizing = TypesManager.Instance.GetPropertyType("SelbeLia.Var.Historizing");
                }
                return _historizing;
            }
        }

        public static PropertyType LocalAccessType
        {
            get
            {
                Init();
                if (_localAccessType == null)
                {
                    _localAccessType = TypesManager.Instance.GetPropertyType("SelbeLia.Var.LocalAccessType");
                }
                return _localAccessType;
            }
        }

        /// <summary>
        /// The key ends in "Type", not "VarType". Code that resolves this descriptor by string must
        /// use "SelbeLia.Var.Type".
        /// </summary>
        public static PropertyType VarType
        {
            get
            {
                Init();
                if (_varType == null)
                {
                    _varType = TypesManager.Instance.GetPropertyType("SelbeLia.Var.Type");
                }
                return _varType;
            }
        }

        public static PropertyType ModifierType
        {
            get
            {
                Init();
                if (_modifierType == null)
                {
                    _modifierType = TypesManager.Instance.GetPropertyType("SelbeLia.Var.ModifierType");
                }
                return _modifierType;
            }
        }

        /// <summary>
        /// Resolved from the key "SelbeLia.Var.AT". The property name uses different casing from
        /// that key.
        /// </summary>
        public static PropertyType At
        {
            get
            {
                Init();
                if (_at == null)
                {
                    _at = TypesManager.Instance.GetPropertyType("SelbeLia.Var.AT");
                }
                return _at;
            }
        }

        public static PropertyType EdgeType
        {
            get
            {
                Init();
                if (_edgeType == null)
                {
                    _edgeType = TypesManager.Instance.GetPropertyType("SelbeLia.Var.EdgeType");
                }
                return _edgeType;
            }
        }

        public static PropertyType InitialValue
        {
            get
            {
                Init();
                if (_initialValue == null)
                {
                    _initialValue = TypesManager.Instance.GetPropertyType("SelbeLia.Var.InitialValue");
                }
                return _initialValue;
            }
        }

        /// <summary>
        /// Task-level descriptors use the SelbeLia.Task prefix instead of SelbeLia.Var.
        /// </summary>
        public static PropertyType TaskPriority
        {
            get
            {
                Init();
                if (_taskPriority == null)
                {
                    _taskPriority = TypesManager.Instance.GetPropertyType("SelbeLia.Task.Priority");
                }
                return _taskPriority;
            }
        }

        public static PropertyType TaskPeriod
        {
            get
            {
                Init();
                if (_taskPeriod == null)
                {
                    _taskPeriod = TypesManager.Instance.GetPropertyType("SelbeLia.Task.Period");
                }
                return _taskPeriod;
            }
        }

        /// <summary>
        /// DimensionLength and Length are distinct descriptors, resolved from
        /// "SelbeLia.Dimension.Length" and "SelbeLia.Length" respectively. One cannot stand in for
        /// the other.
        /// </summary>
        public static PropertyType DimensionLength
        {
            get
            {
                Init();
                if (_dimensionLength == null)
                {
                    _dimensionLength = TypesManager.Instance.GetPropertyType("SelbeLia.Dimension.Length");
                }
                return _dimensionLength;
            }
        }

        public static PropertyType Length
        {
            get
            {
                Init();
                if (_length == null)
                {
                    _length = TypesManager.Instance.GetPropertyType("SelbeLia.Length");
                }
                return _length;
            }
        }

        public static PropertyType DimensionStart
        {
            get
            {
                Init();
                if (_dimensionStart == null)
                {
                    _dimensionStart = TypesManager.Instance.GetPropertyType("SelbeLia.Dimension.Start");
                }
                return _dimensionStart;
            }
        }

        /// <summary>
        /// SubrangeFrom and SubrangeTill resolve the two ends of a subrange independently and cache
        /// them separately.
        /// </summary>
        public static PropertyType SubrangeFrom
        {
            get
            {
                Init();
                if (_subrangeFrom == null)
                {
                    _subrangeFrom = TypesManager.Instance.GetPropertyType("SelbeLia.Subrange.From");
                }
                return _subrangeFrom;
            }
        }

        public static PropertyType SubrangeTill
        {
            get
            {
                Init();
                if (_subrangeTill == null)
                {
                    _subrangeTill = TypesManager.Instance.GetPropertyType("SelbeLia.Subrange.Till");
                }
                return _subrangeTill;
            }
        }

        public static PropertyType ConnectionModifier
        {
            get
            {
                Init();
                if (_connectionModifier == null)
                {
                    _connectionModifier = TypesManager.Instance.GetPropertyType("SelbeLia.Connection.Modifier");
                }
                return _connectionModifier;
            }
        }

        /// <summary>
        /// Resolved under the SelbeLia.Program prefix, like the branch-margin descriptors that
        /// follow.
        /// </summary>
        public static PropertyType IsTerminated
        {
            get
            {
                Init();
                if (_isTerminated == null)
                {
                    _isTerminated = TypesManager.Instance.GetPropertyType("SelbeLia.Program.IsTerminated");
                }
                return _isTerminated;
            }
        }

        public static PropertyType TerminatePosition
        {
            get
            {
                Init();
                if (_terminatePosition == null)
                {
                    _terminatePosition = TypesManager.Instance.GetPropertyType("SelbeLia.Program.TerminatePosition");
                }
                return _terminatePosition;
            }
        }

        /// <summary>
        /// The four margin descriptors (left and right, current and start) each keep their own
        /// cache field and key.
        /// </summary>
        public static PropertyType LeftBranchMargin
        {
            get
            {
                Init();
                if (_leftBranchMargin == null)
                {
                    _leftBranchMargin = TypesManager.Instance.GetPropertyType("SelbeLia.Program.LeftBranchMargin");
                }
                return _leftBranchMargin;
            }
        }

        public static PropertyType RightBranchMargin
        {
            get
            {
                Init();
                if (_rightBranchMargin == null)
                {
                    _rightBranchMargin = TypesManager.Instance.GetPropertyType("SelbeLia.Program.RightBranchMargin");
                }
                return _rightBranchMargin;
            }
        }

        public static PropertyType StartLeftBranchMargin
        {
            get
            {
                Init();
                if (_startLeftBranchMargin == null)
                {
                    _startLeftBranchMargin = TypesManager.Instance.GetPropertyType("SelbeLia.Program.StartLeftBranchMargin");
                }
                return _startLeftBranchMargin;
            }
        }

        public static PropertyType StartRightBranchMargin
        {
            get
            {
                Init();
                if (_startRightBranchMargin == null)
                {
                    _startRightBranchMargin = TypesManager.Instance.GetPropertyType("SelbeLia.Program.StartRightBranchMargin");
                }
                return _startRightBranchMargin;
            }
        }


        #region Locals

        /// <summary>
        /// A second group of caches, declared mid-class. Instance_Unload scans fields by type
        /// across the whole class, so placement does not affect the reset.
        /// </summary>
        private static PropertyType _allowVarConnection;
        private static PropertyType _varValueConverter;
        private static PropertyType _varValueLocalizable;

        #endregion Locals

        /// <summary>
        /// The property name differs from its key, "SelbeLia.Program.IsConnectVarsEnabled". Search
        /// by that key when tracing its use.
        /// </summary>
        public static PropertyType AllowVarConnection
        {
            get
            {
                Init();
                if (_allowVarConnection == null)
                {
                    _allowVarConnection = TypesManager.Instance.GetPropertyType("SelbeLia.Program.IsConnectVarsEnabled");
                }
                return _allowVarConnection;
            }
        }



        public static PropertyType VarValueConverter
        {
            get
            {
                Init();

                if (_varValueConverter == null)
                {
                    _varValueConverter = TypesManager.Instance.GetPropertyType("SelbeLia.Var.ValueConverter");
                }

                return _varValueConverter;
            }
        }

        public static PropertyType VarValueLocalizable
        {
            get
            {
                Init();

                if (_varValueLocalizable == null)
                {
                    _varValueLocalizable = TypesManager.Instance.GetPropertyType("SelbeLia.Var.ValueLocalizable");
                }

                return _varValueLocalizable;
            }
        }

        #region Онлайн

        #region Types

        /// <summary>
        /// Caches for the online-related descriptors below. They follow the same lazy pattern and
        /// are reset on unload like every other cache field.
        /// </summary>
        private static PropertyType _varExpandValue;
        private static PropertyType _inOutAccessTypes;
        private static PropertyType _continiousUpdate;
        private static PropertyType _varIncrement;
        private static PropertyType _driverId;
        private static PropertyType _moduleWriteCondition;
        private static PropertyType _taskFaultOnAllModulesFault;
        private static PropertyType _writeDelayOnStartCycles;
        private static PropertyType _writeCondition;
        private static PropertyType _executeOnSlave;

        #endregion Types

        public static PropertyType VarExpandValue
        {
            get
            {
                Init();

                if (_varExpandValue == null)
                {
                    _varExpandValue = TypesManager.Instance.GetPropertyType("SelbeLia.Var.ExpandValue");
                }

                return _varExpandValue;
            }
        }

        public static PropertyType VarIncrement
        {
            get
            {
                Init();

                if (_varIncrement == null)
                {
                    _varIncrement = TypesManager.Instance.GetPropertyType("SelbeLia.Var.Increment");
                }

                return _varIncrement;
            }
        }

        public static PropertyType InOutAccessTypes
        {
            get
            {
                Init();

                if (_inOutAccessTypes == null)
                {
                    _inOutAccessTypes = TypesManager.Instance.GetPropertyType("SelbeLia.Var.InOutAccessTypes");
                }

                return _inOutAccessTypes;
            }
        }

        public static PropertyType ContiniousUpdate
        {
            get
            {
                Init();

                if (_continiousUpdate == null)
                {
                    _continiousUpdate = TypesManager.Instance.GetPropertyType("SelbeLia.Var.ContiniousUpdate");
                }

                return _continiousUpdate;
            }
        }

        /// <summary>
        /// Resolved from a key directly under the SelbeLia prefix, with no Var, Task or Program
        /// segment.
        /// </summary>
        public static PropertyType DriverId
        {
            get
            {
                Init();

                if (_driverId == null)
                {
                    _driverId = TypesManager.Instance.GetPropertyType("SelbeLia.DriverId");
                }

                return _driverId;
            }
        }

        /// <summary>
        /// The protocol descriptors (ModuleWriteCondition, TaskFaultOnAllModulesFault,
        /// WriteDelayOnStartCycles, WriteCondition) all use the SelbeLia.Protocol prefix.
        /// </summary>
        public static PropertyType ModuleWriteCondition
        {
            get
            {
                Init();

                if (_moduleWriteCondition == null)
                {
                    _moduleWriteCondition = TypesManager.Instance.GetPropertyType("SelbeLia.Protocol.ModuleWriteCondition");
                }

                return _moduleWriteCondition;
            }
        }

        public static PropertyType TaskFaultOnAllModulesFault
        {
            get
            {
                Init();

                if (_taskFaultOnAllModulesFault == null)
                {
                    _taskFaultOnAllModulesFault = TypesManager.Instance.GetPropertyType("SelbeLia.Protocol.TaskFaultOnAllModulesFault");
                }

                return _taskFaultOnAllModulesFault;
            }
        }

        public static PropertyType WriteDelayOnStartCycles
        {
            get
            {
                Init();

                if (_writeDelayOnStartCycles == null)
                {
                    _writeDelayOnStartCycles = TypesManager.Instance.GetPropertyType("SelbeLia.Protocol.WriteDelayOnStartCycles");
                }

                return _writeDelayOnStartCycles;
            }
        }

        public static PropertyType WriteCondition
        {
            get
            {
                Init();

                if (_writeCondition == null)
                {
                    _writeCondition = TypesManager.Instance.GetPropertyType("SelbeLia.Protocol.WriteCondition");
                }

                return _writeCondition;
            }
        }

        /// <summary>
        /// Task descriptor under SelbeLia.Task, like TaskPriority and TaskPeriod.
        /// </summary>
        public static PropertyType ExecuteOnSlave
        {
            get
            {
                Init();

                if (_executeOnSlave == null)
                {
                    _executeOnSlave = TypesManager.Instance.GetPropertyType("SelbeLia.Task.ExecuteOnSlave");
                }

                return _executeOnSlave;
            }
        }

        #endregion Онлайн

        #endregion Типы

        #region Служебные функции

        /// <summary>
        /// Attaches the unload handler on first use and does nothing on later calls until
        /// Instance_Unload clears _inited. Every getter calls it, so whichever descriptor is read
        /// first after a load performs the subscription.
        /// </summary>
        private static void Init()
        {
            if (!_inited)
            {
                // The flag is set just before subscribing, so later calls skip the subscription.
                _inited = true;

                // The handler is attached to whatever TypesManager.Instance returns at this
                // moment. Instance_Unload detaches from the value returned when it runs.
                TypesManager.Instance.Unload += Instance_Unload;
            }
        }

        /// <summary>
        /// Ends the current load cycle. The handler clears the flag, detaches itself, and nulls the
        /// TypeBase-typed caches so the next getter call re-subscribes and resolves descriptors
        /// again.
        /// </summary>
        private static void Instance_Unload(object sender, EventArgs e)
        {
            _inited = false;

            // Detaching here balances the subscription made in Init. Together with resetting
            // _inited, this lets the next Init attach exactly one handler again.
            TypesManager.Instance.Unload -= Instance_Unload;
            // Static|NonPublic returns the private static fields declared on this class. It
            // excludes the public string keys and the consts, so only the cache fields and _inited
            // are candidates.
            foreach (var field in typeof(SchemeProperties).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            {
                // Filters by declared field type. This skips _inited, and clears every field whose
                // type is TypeBase or assignable to it.
                if (typeof(TypeBase).IsAssignableFrom(field.FieldType))
                {
                    // A null target is passed because the fields are static, and writing null
                    // marks the cache entry as unresolved.
                    field.SetValue(null, null);
                }
            }
        }

        #endregion Служебные функции
    }
}
