using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using AlvaVio.Library.Interop;
using SelbeLia.Common;
using SelbeLia.Config.Project;
using SelbeLia.FB;
using SelbeLia.Hlp.Archive;
using SelbeLia.Interfaces;
using SelbeLia.RT;
using SelbeLia.RT.ObjectCall;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
    /// <summary>
    /// Представляет вывод объекта-дерева
    /// </summary>
    [Guid("B8D44070-9071-4d61-8CE8-CA15382477F8")]
    [ComVisible(true)]
    public class ITreePinHlp : ITreeObjectHlp, IArchiveItemHandle
    {
        /// <summary>
        /// CLSID ФБ "Вход-выход"
        /// </summary>
        public const string InputsOutputsFbClsid = "AB7F8200-433E-4DE4-820E-9603CF8D9756";

        /// <summary>
        /// The nullable fields below are lazy caches, filled on first read and cleared by
        /// OnItemNotify.
        /// </summary>
        private readonly ITreePin _treePin;
        private HostItemType? _hostType;
        private PinTypes? _pinType;
        private int? _intervalId;
        private int? _nativeValueType;
        private IAttributeHlp _hostAttribute;
        private string _shortName;

        /// <summary>
        /// Возвращает выходы, через которые пин может подключаться
        /// </summary>
        protected readonly List<PinTypes> _poutTypes = new List<PinTypes>(new[] { PinTypes.PT_POUT, PinTypes.PT_POUT, PinTypes.PT_POUT });
        private Type _designType = typeof(object);
        private IPinScaleHlp _pinScale = IPinScaleHlp.Undefined;
        private object _designInitialValue = Null;

        /// <summary>
        /// Cache of RT pin wrappers, one slot for each cacheable pin type.
        /// </summary>
        private readonly RTPinHlp[] _rtPin = new RTPinHlp[2];

        /// <summary>
        ///  Создает новый экземпляр ITreePinHlp, представляющий вывод объекта-дерева
        /// </summary>
        /// <param name="treePin">Оборачиваемый вывод</param>
        public ITreePinHlp(ITreePin treePin)
            : base(treePin)
        {
            _treePin = treePin;
        }

        /// <summary>
        /// Возвращает выводящий объект
        /// </summary>
        public override object FBObject
        {
            // Object-hosted pins report their runtime block. Other pins defer to the base class.
            get { return HostType == HostItemType.hitObject ? _treePin.RTBlock : base.FBObject; }
        }

        /// <summary>
        /// Возвращает индекс объекта в цикле
        /// </summary>
        public override int IndexInCycle
        {
            get
            {
                // Object-hosted pins take their index from the runtime block. Other pins defer to
                // the base class.
                return HostType == HostItemType.hitObject
                    ? _treePin.RTBlockIndex
                    : base.IndexInCycle;
            }
        }

        /// <summary>
        /// Значение, показывающие, архивируется ли данный вывод или требуется ли его архивировать по условию  
        /// </summary>
        public override bool DoArchiving
        {
            get
            {
                // Currently equivalent to DoOwnArchiving.
                if (DoOwnArchiving)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Возвращает оборачиваемый вывод
        /// </summary>
        public ITreePin TreePin
        {
            get { return _treePin; }
        }

        /// <summary>
        /// Возвращает полное имя переменной.
        /// </summary>
        public string PinLongName
        {
            get
            {
                return _treePin.LongName;
            }
        }

        /// <summary>
        /// Проверяет, что вывод не является входным
        /// </summary>
        public bool IsPinNotPout
        {
            get { return ItemType == ETreeItemType.titSpace; }
        }

        /// <summary>
        /// Возвращает тип данных .NET, соответствующий данному пину
        /// </summary>
        public virtual Type DesignType
        {
            get
            {
                // typeof(object) marks the value as not yet computed. If the COM variant type
                // itself maps to object, the lookup simply repeats on every call.
                if (_designType == typeof(object))
                {
                    int valType = _treePin.ValueType;
                    _designType = COM.GetTypeFromVarType(valType);
                }

                return _designType;
            }
            set
            {
                // The setter writes only the project property and leaves the cached _designType
                // alone. The cache is reset when itUpdated or itEditUpdated arrives through
                // OnItemNotify.
                Properties.SetProperty(CatID.General, (int)PropID.General.Type, VarTypeToIndex(value));
            }
        }

        /// <summary>
        /// Возвращает список выводов, в которые данный пин вывод входят (работает только для входных)
        /// </summary>
        public ITreePinHlp[] PoutsForPin
        {
            get
            {
                IPinConnect pinConn = (IPinConnect)_treePin;
                // At most one pout can feed an input, so the array has length 0 or 1.
                if (pinConn.IsConnected != 0)
                    return new ITreePinHlp[] { 
                        (ITreePinHlp) ITreeObjectHlp.CreateHlp((ITreePin)pinConn.Connection)
                    };
                return new ITreePinHlp[0];
            }
        }

        /// <summary>
        /// Возвращает выводящий вывод, соединенный с данный (только для входных)
        /// </summary>
        public virtual ITreePinHlp PoutForPin
        {
            get
            {
                IPinConnect pinConn = (IPinConnect)_treePin;
                if (pinConn.IsConnected == 0)
                    return null;
                return (ITreePinHlp)ITreeObjectHlp.CreateHlp((ITreePin)pinConn.Connection);
            }
        }

        /// <summary>
        /// Возвращает исходный тип значения вывода.
        /// То есть тот тип, который был у него до встраивания в проект. 
        /// Сохраняется в проекте.
        /// </summary>
        public int NativeValueType
        {
            get
            {
                if (!_nativeValueType.HasValue)
                {
                    _nativeValueType = _treePin.ValueType;
                }
                return _nativeValueType.Value;
            }
        }

        /// <summary>
        /// Возващает тип сканирования вывода
        /// </summary>
        public PinScanType ScanType
        {
            get
            {
                // A connectable pin is Constant when unconnected and Scan when connected. The
                // Imitation setting is read only for pins that cannot be connected.
                IPinConnect pinConn = _treePin as IPinConnect;
                if (pinConn != null)
                    return pinConn.IsConnected == 0 ? PinScanType.Constant : PinScanType.Scan;

                // Values 0 to 2 map to Scan, Constant and Imitation. Any other stored value
                // throws.
                switch (Properties.GetIntProperty(CatID.General, (int)PropID.General.Imitation, false))
                {
                    case 0: return PinScanType.Scan;
                    case 1: return PinScanType.Constant;
                    case 2: return PinScanType.Imitation;
                    default: throw new ArgumentException("Некорректное значение PropID.General.Imitation");
                }
            }
        }


        /// <summary>
        /// Возвращает интервальную шкалу пина
        /// </summary>
        public IPinScaleHlp PinScale
        {
            get
            {
                // IPinScaleHlp.Undefined works as a "not loaded" marker. The scale is read from
                // COM once, and read again after itUpdated or itEditUpdated resets the marker.
                if (ReferenceEquals(_pinScale, IPinScaleHlp.Undefined))
                {
                    int intId;
                    EScaleType scaleType;
                    ((IPinScale)_treePin).get_IntervalID(out intId, out scaleType);

                    _pinScale = new IPinScaleHlp(Project.ScaleObject, intId, this, scaleType);
                }
                return _pinScale;
            }
        }

        /// <summary>
        /// Возвращает тип задания вывода
        /// </summary>
        public HostItemType HostType 
        {
            get 
            {
                if (!_hostType.HasValue)
                    _hostType = (HostItemType)_treePin.hostType;
                return _hostType.Value;
            } 
        }

        /// <summary>
        /// Возвращает значимый тип вывода, например, выход.
        /// </summary>
        public virtual PinTypes PinType 
        {
            get
            {
                if (!_pinType.HasValue)
                    _pinType = _treePin.Type;
                return _pinType.Value;
            }
        }

        /// <summary>
        /// Возвращает первый соединенный вывод
        /// </summary>
        public ITreePinHlp FirstConnectedItem
        {
            get
            {
                return GetConnections(EConnectionTypeMask.ctGenericPin | EConnectionTypeMask.ctGenericPout | EConnectionTypeMask.ctIConnect).GetFirstElem();
            }
        }

        /// <summary>
        /// Возвращает текущее архивирование вывода
        /// </summary>
        public PinDataArchiveHlp RuntimeArchive
        {
            get { return DataArchiveItem; }
        }


        /// <summary>
        /// Возвращает вывод, который источник архивных данных, с учетом настроек архивирования. 
        /// Если архивирование не настроено либо архивируется сам вывод, возвращается исходный вывод
        /// </summary>
        public ITreePinHlp ArchiveSourcePin
        {
            get
            {
                ITreePinHlp rv = this;

                // A pin that archives its own values is always its own source, even when it is
                // connected to another archived pin.
                if (rv.DoOwnArchiving)
                    return rv;

                // A block output starts the search from the pout it is connected to. An
                // unconnected output starts from itself.
                if (ObjectType == EObjectType.otBlockOutput)
                {
                    ITreePinHlp poutForPin = PoutForPin;
                    if (poutForPin != null)
                        rv = poutForPin;
                }

                // Membership is checked by a linear scan. That is acceptable because source chains
                // are short.
                List<ITreePinHlp> visited = new List<ITreePinHlp>();
                var pin = rv;
                // Walks the chain of potential archive sources until it reaches a pin that
                // archives. The visited list stops circular links: when a pin comes up a second
                // time, the starting candidate is returned instead of looping forever.
                for (; pin != null && !pin.DoArchiving; pin = pin.PotentialArchiveSource)
                {
                    if (visited.Contains(pin))
                        return rv;//замкнутые ссылки
                    visited.Add(pin);
                }
                // If the chain runs out (a pin with no potential source) before it reaches an
                // archived pin, pin is null and the starting candidate is returned.
                return pin ?? rv;
            }
        }

        /// <summary>
        /// Возвращает уникальный элемент для идентификации пина для архивирования, с учетом времени жизни пина в блоке (если он внутренний)
        /// </summary>
        public IArchiveItemHandle ArchiveHandle
        {
            get
            {
                var archivedPin = ArchiveSourcePin;

                if (RTManager.HasInstance)
                {
                    IOcRtManager ocRtManager = RTManager.Instance.GetService<IOcRtManager>();
                    // The object runtime manager is looked up first by the pin's ID in its item.
                    // Only when that fails is it looked up by the pin itself.
                    var objectRtManager = ocRtManager?.FindObjectRtManagerForItem(archivedPin.GetPinIDInItem()) ??
                        ocRtManager?.FindObjectRtManager(archivedPin);
                    if (objectRtManager != null)
                    {
                        long stateId = objectRtManager.CurrentStateId;
                        // The combined archive handle is tied to the object's current state ID, so
                        // its name changes whenever the object state changes.
                        int combineId = ocRtManager.GetPinArchiveCombineId(ref archivedPin, stateId);
                        if (combineId != 0)
                            return DataArchiveServer.CreateItemHandle(archivedPin, ArchiveName + "." + archivedPin.ID + "." + stateId, combineId, DesignType, stateId);
                    }

                }

                // Outside runtime, or without a combine ID, the source pin itself serves as the
                // archive handle.
                return archivedPin;
            }
        }

        /// <summary>
        /// Возвращает пин, потенциально соединенный с данным для архивирования (например, выводы от ФБ или соединенные входы)
        /// </summary>
        public ITreePinHlp PotentialArchiveSource
        {
            get
            {
                var pin = this;

                // Links and block outputs follow their feeding pout. Attributes follow their first
                // IConnect link whose host is not an attribute. Repeater outputs follow the
                // block's "Вход" child. Pins of the inputs-outputs block are mapped through that
                // block. Any other pin has no potential source.
                if (pin.ObjectType == EObjectType.otLink || pin.ObjectType == EObjectType.otBlockOutput)
                    pin = pin.PoutForPin;
                else if (pin.ObjectType == EObjectType.otAttribute)
                    pin = pin.GetConnections(EConnectionTypeMask.ctIConnect).
                        FirstOrDefault(pout => pout.HostType != HostItemType.hitAttribute);
                else if (pin.ObjectType == EObjectType.otGenericBlock && pin.Name == "Выход" && Array.IndexOf(RepeatersCLSIDs, pin.GetParent(EParentType.ptOwnerObject).ClassInfoObject.CLSID) >= 0)
                    pin = (ITreePinHlp)pin.GetParent(EParentType.ptOwnerObject).GetChild("Вход");
                else if (pin.GetParent(EParentType.ptOwnerObject).ClassInfoObject.CLSID == new Guid(InputsOutputsFbClsid))
                {
                    //поиск вывода на входном блоке
                    IInputsOutputsFb iofb = (IInputsOutputsFb)pin.GetParent(EParentType.ptOwnerObject).FBObject;
                    pin = (ITreePinHlp)iofb.PinByPout(pin);
                }
                else
                    pin = null;
                return pin;
            }
        }

        /// <summary>
        /// Возвращает архивное хранилище текущего пина.
        /// </summary>
        /// <remarks>Свойство может быть использовано только в режиме исполнения.</remarks>
        public PinDataArchiveHlp DataArchiveItem
        {
            get
            {
                return new PinDataArchiveHlp(DataArchiveServer.GetItem(ArchiveHandle));
            }
        }

        /// <summary>
        /// Возвращает значение, определяющее, будет ли в качестве начального значения
        /// использоваться константа.
        /// </summary>
        public bool UseConstValue
        {
            get { return ScanType == PinScanType.Constant; }
        }

        /// <summary>
        /// Возвращает или задает значение, определяющее, будет ли использоватьcя преформат при старте блока.
        /// </summary>
        public bool UsePreValue
        {
            get { return Properties.GetBoolProperty(CatID.General, (int)PropID.General.UsePreValue, false); }
            set { Properties.SetProperty(CatID.General, (int)PropID.General.UsePreValue, value); }
        }

        /// <summary>
        /// Возвращает или задает пре-значение.
        /// </summary>
        public object PreValue
        {
            get
            {
                return UsePreValue
                    ? ConvertToDesignType(Properties.GetProperty(CatID.General, (int)PropID.General.PreValue, false))
                    : null;
            }
            set
            {
                if (!UsePreValue) 
                    UsePreValue = true;
                Properties.SetProperty(CatID.General, (int)PropID.General.PreValue, value);
            }
        }

        /// <summary>
        /// Возвращает или задает константу.
        /// </summary>
        public object ConstValue
        {
            get
            {
                object val = Properties.GetProperty(CatID.General, (int)PropID.General.RedefConst, false);
                // If the stored constant cannot be converted to DesignType, the error is traced
                // and property 5 is used instead. A failure converting property 5 is not caught.
                if (val != null)
                    try
                    {
                        return ConvertToDesignType(val);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(false, ex);
                    }
                object defVal = Properties.GetProperty(CatID.General, (int)PropID.General.Const, false);
                return ConvertToDesignType(defVal);
            }
            set
            {
                Properties.SetProperty(CatID.General, (int)PropID.General.RedefConst, value);
            }
        }

        /// <summary>
        /// Возвращает начальное значение константы либо пре-значения
        /// Значение заранее преобразуется к значимому типу
        /// </summary>
        public virtual object DesignInitialValue
        {
            get
            {
                // Null is a sentinel distinct from null, so a computed initial value of null is
                // cached and not recomputed on every read.
                if (ReferenceEquals(_designInitialValue, Null))
                    _designInitialValue = (UseConstValue == false) ? PreValue : ConstValue;
                return _designInitialValue;
            }
            set
            {
                if (UseConstValue == false)
                    PreValue = value;
                else
                    ConstValue = value;
            }
        }

        /// <summary>
        /// Возвращает начальное значение, заданное в проектировании (константы или преформата) из текущей конфигурации.
        /// </summary>
        /// <returns>Начальное значение пина или null, если не задано или пин не входной.</returns>
        public object RTInitialValue
        {
            get
            {
                InitialValue initValue = ValuesConfig.GetCurrentValuesConfigForPin(this).GetInitialValue(GetPinIDInItem());
                return initValue == null
                           ? null
                           : DesignType != null ? ConversionUtils.Convert(initValue.Value, DesignType) : initValue.Value;
            }
        }

        /// <summary>
        /// Возвращает true, если пин нужно архивировать
        /// </summary>
        public bool DoOwnArchiving
        {
            get
            {
                // An explicit true in the first lookup wins outright. The second lookup differs
                // only in its third argument, and when it gives false, the type mask below is
                // never consulted.
                if (_numProperties.GetBoolProperty(CatID.General, (int)PropID.General.WriteArchive, false, false))
                    return true;

                if (_numProperties.GetBoolProperty(CatID.General, (int)PropID.General.WriteArchive, true, false) == false)
                    return false;

                // The mask is read from the Archives category, so one project-level setting
                // decides default archiving for each object type.
                uint defaultTypeMask = Properties.GetProperty<uint>(CatID.Archives, (int)PropID.Archives.ArchiveObjectTypesMask, true, 0xFFFF);

                // ObjectType picks one bit of the mask. For example, ObjectType 3 tests bit value
                // 8. The default 0xFFFF enables types 0 to 15, and any type number of 16 or above
                // is never archived by default.
                return (((1 << (int)ObjectType) & defaultTypeMask) != 0);
            }
        }

        /// <summary>
        /// Возвращает, архивируется ли данный вывод, либо подключен ли источник архивируемых данных.
        /// </summary>
        public bool DoArchivingOrHasArchivingSource
        {
            get
            {
                // True also when archiving comes from another pin, which shows as a handle whose
                // host is not this pin.
                return DoArchiving || ArchiveHandle.HostItem != this;
            }
        }

        /// <summary>
        /// Возвращает, подключены ли к архивируемому выводу выводы других блоков.
        /// Для сброса кэширования значений в терминалах.
        /// </summary>
        public bool HasArchivingCustomers
        {
            get
            {
                // Only MOUT pins can have archiving customers, namely block outputs connected to
                // them that archive their own values.
                if (PinType != PinTypes.PT_POUT)
                    return false;
                foreach (ITreePinHlp outPin in GetConnections(EConnectionTypeMask.ctGenericPout))
                {
                    if ((outPin.ObjectType == EObjectType.otBlockOutput) && outPin.DoOwnArchiving)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Возвращает атрибут, к которому привязан данный пин, или null, если пин не является атрибутом.
        /// </summary>
        public IAttributeHlp HostAttribute
        {
            get
            {
                if (_hostAttribute == null)
                {
                    IAttribute attribute = TreePin.Host as IAttribute;
                    if (attribute != null)
                        _hostAttribute = IAttributeHlp.New(attribute);
                }
                return _hostAttribute;
            }
        }

        /// <summary>
        /// Укороченное имя для содержимого отдельных аспектов (например, аспекта итерации)
        /// </summary>
        public string ShortName
        {
            get
            {
                if (_shortName == null)
                {
                    string tempName = null;
                    // An owning block that implements IFBControl can supply its own short name for
                    // this item. The pin's Name is used when it returns null.
                    if (GetParent(EParentType.ptOwnerObject).FBObject is IFBControl fbControl)
                        fbControl.get_ItemShortName(FBID, out tempName);
                    if (tempName == null)
                        tempName = Name;

                    // Short names are capped at 5 characters, without dots.
                    _shortName = TruncateString(tempName, 5, false);
                }
                return _shortName;
            }
        }


	    public ITreePinHlp InputPin {
		    // Returns this pin when it is already a VIN. Otherwise it returns the wrapper of its
		    // paired Same pin, or null when that pin is not an ITreePin.
		    get { return PinType == PinTypes.PT_PIN ? this : CreateTreePinHlp(TreePin.Same as ITreePin); }
	    }

	    #region Методы

        /// <summary>
        /// Проверяет,является ли данный вывод выводом данного типа, пригодным для присоединения
        /// к входу или выходу блока системной логики.
        /// </summary>
        /// <param name="pinType">Тип вывода для проверки</param>
        protected bool IsPout(PinTypes pinType)
        {
            return _poutTypes.Contains(pinType);
        }

        /// <summary>
        /// Создает экземпляр ITreePinHlp для указанного вывода.
        /// </summary>
        /// <param name="treePin">Исходный вывод.</param>
        /// <returns>Соответствующий исходному выводу экземпляр ITreePinHlp.</returns>
        public static ITreePinHlp CreateTreePinHlp(ITreePin treePin)
        {
            // Создать и вернуть обертку для пина
            return (treePin != null) ? (ITreePinHlp)ITreeObjectHlp.CreateHlp(treePin) : null;
        }

        /// <summary>
        /// Проверяет, содержит ли имя символы, недопустимые в имени пина в проекте.
        /// Пин не может содержать кавычек и точек.
        /// </summary>
        /// <param name="name">Имя для проверки</param>
        /// <returns>true, если имя содержит кавычки или точки</returns>
        public static bool IsValidTreePinName(string name)
        {
            return name.Contains("\"") || name.Contains(".");
        }



        /// <summary>
        /// Maps a .NET type to the index stored in General property 1. Any type not listed, such as
        /// int or long, falls back to 1. Signed 8-bit and 16-bit types share index 6, and unsigned
        /// 8-bit and 16-bit types share index 7.
        /// </summary>
        internal static int VarTypeToIndex(Type type)
        {
            if (type == typeof(bool))
            {
                return -2;
            }
            else if (type == typeof(DateTime))
            {
                return 4;
            }
            else if (type == typeof(string))
            {
                return 3;
            }
            else if (type == typeof(double))
            {
                return 0;
            }
            else if (type == typeof(float))
            {
                return 5;
            }
            else if (type == typeof(sbyte) || type == typeof(short))
            {
                return 6;
            }
            else if (type == typeof(byte) || type == typeof(ushort))
            {
                return 7;
            }
            else if (type == typeof(uint))
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Возвращает PinIDForItem для данного соединения в зависимости от того, входной это или выходной вывод
        /// </summary>
        /// <returns></returns>
        public override PinIDInItem GetPinIDInItem()
        {
            // Any type other than VIN is addressed as MOUT.
            return GetPinIDInItem(PinType == PinTypes.PT_PIN ? PinTypes.PT_PIN : PinTypes.PT_POUT);
        }

        /// <summary>
        /// Обработчик изменения проекта
        /// </summary>
        /// <param name="kind">Тип уведомления об изменении объекта.</param>
        /// <param name="data">Данные изменения объекта.</param>
        /// <param name="flags">Флаги.</param>
        public override void OnItemNotify(EItemWrapperNotifyKind kind, Object data, uint flags)
        {
            // Проанализировать тип уведомления
            switch (kind)
            {
                case EItemWrapperNotifyKind.itUpdated:
                case EItemWrapperNotifyKind.itEditUpdated:
                    // Какие-либо свойства были изменены
                    _designType = typeof(object);
                    _intervalId = null;
                    _nativeValueType = null;
                    _pinScale = IPinScaleHlp.Undefined;
                    _designInitialValue = Null;
                    // Each slot is cleared before its wrapper is disposed, so a re-entrant
                    // GetRTPin during disposal creates a fresh wrapper instead of returning the
                    // dying one.
                    for (int i = 0; i < _rtPin.Length; i++)
                    {
                        RTPinHlp pin = _rtPin[i];
                        if (pin != null)
                        {
                            _rtPin[i] = null;
                            // BlockDispose must be turned off first, otherwise FullDispose would
                            // be suppressed for a wrapper created with BlockDispose set.
                            pin.BlockDispose = false;
                            pin.FullDispose();
                        }
                    }
                    break;
                case EItemWrapperNotifyKind.itMemberChanged:
                    // Изменился член объекта
                    _shortName = null;
                    break;
            }

            // Оработать событие
            base.OnItemNotify(kind, data, flags);
        }

        /// <summary>
        /// Возвращает обложку для действий, вызываемых по расписанию
        /// </summary>
        /// <remarks>
        /// Если действие отсутствует, оно создается и добавляется в свойства
        /// </remarks>
        /// <returns>Обложка для действия, вызываемого по расписанию</returns>
        public override Hlp.Actions.ActionsHlp GetActions()
        {
            IEventActions action = (IEventActions)Properties.GetProperty(CatID.Schedule, (int)PropID.Schedule.ScheduleObject, false);

            if (action == null)
            {
                // The event-actions object is created once from its class ID and stored in the
                // Schedule property, so later calls reuse it.
                Type type = Type.GetTypeFromCLSID(new Guid("8E2B7D26-B474-4F03-9557-E38644A4B49A"));
                action = (IEventActions)Activator.CreateInstance(type);
                Properties.SetProperty(CatID.Schedule, (int)PropID.Schedule.ScheduleObject, action);
            }

            return new Hlp.Actions.ActionsHlp(action);
        }

        /// <summary>
        /// Возвращает устройство выполнения, связанное с данным RTПином.
        /// Например, для входного пина - пин, ведущий непосредственно в блок, даже если между ними несколько терминалов,
        /// а для выхода - непосредственное соединение данного пина.
        /// Для входного пина без подключения возвращает собственно этот пин.
        /// </summary>
        public override RTPinHlp GetRTPin(PinIDInItem pinId)
        {
            if (pinId.ItemPinType != ItemPinType.Direct)
                return base.GetRTPin(pinId);
            return GetRTPin(pinId.PinType);
        }
        /// <summary>
        /// Возвращает устройство выполнения, связанное с данным RTПином.
        /// Например, для входного пина - пин, ведущий непосредственно в блок, даже если между ними несколько терминалов,
        /// а для выхода - непосредственное соединение данного пина.
        /// Для входного пина без подключения возвращает собственно этот пин.
        /// </summary>
        public virtual RTPinHlp GetRTPin()
        {
            return GetRTPin(PinTypes.PT_POUT);
        }
        /// <summary>
        /// Возвращает устройство выполнения для конкретного пина.
        /// Опасно для пинов, которые могут подключаться к внешним объектам.
        /// </summary>
        public virtual RTPinHlp GetRTPin(PinTypes pinType)
        {
            // The pin type's numeric value indexes the two-slot cache. Only pin types whose value
            // is 0 or 1 can be cached here; any other value throws IndexOutOfRangeException.
            int index = (int)pinType;
            CycleHlp cycle = ParentObject.RTCycle;
            if (cycle != null && cycle.UseMultipleCycles)
            {
                // With multiple cycles, each call creates a new wrapper that is not stored.
                // Callers get a distinct instance every time.
                return new RTPinHlp(_treePin.get_RTPin(pinType), this, false) { BlockDispose = true }; //Не кэшируется для сложных структур с несколькими циклами.
            }

            if (_rtPin[index] == null)
            {
                // The cached wrapper is created with BlockDispose set. It is released only in
                // OnItemNotify, which clears that flag before calling FullDispose.
                _rtPin[index] = new RTPinHlp(_treePin.get_RTPin(pinType), this, false) { BlockDispose = true };
            }
            return _rtPin[index];
        }

        /// <summary>
        /// Получает указанный RTPin, привязанный к специальному эказмпляру, созданному методом RTObject.GetObject
        /// </summary>
        /// <param name="pinType">Тип пина</param>
        /// <param name="stateId">Идентификатор состояния объекта-дерева, привязанного к вызывающему коду.</param>
        /// <returns>RTPin, привязанный к вызывающему коду.</returns>
        public RTPinHlp GetRTPin(PinTypes pinType, long stateId)
        {
            // The object for the given state is asked for its input when the type is VIN, and for
            // its output for any other type.
            object fb = GetObject(stateId);
            if (pinType == PinTypes.PT_PIN)
            {
                IRTBlock rtBlock = (IRTBlock)fb;
                object result;
                rtBlock.GetPin(out result);
                return new RTPinHlp(result);
            }
            else
            {
                IRTBlock rtBlock = (IRTBlock)fb;
                object result;
                rtBlock.GetPout(out result);
                return new RTPinHlp(result);
            }
        }

        /// <summary>
        /// Получает указанный RTPin, привязанный к специальному эказмпляру, созданному методом RTObject.GetObject
        /// </summary>
        /// <param name="pinId">Идентификатор пина</param>
        /// <param name="stateId">Идентификатор состояния объекта-дерева, привязанного к вызывающему коду.</param>
        /// <returns>RTPin, привязанный к вызывающему коду.</returns>
        public override RTPinHlp GetRTPin(PinIDInItem pinId, long stateId)
        {
            if (pinId.ItemPinType != ItemPinType.Direct)
            {
                // Вызвать базовый метод
                return base.GetRTPin(pinId, stateId);
            }

			// Получить объект
			object fb = GetObject(stateId);
			
			// Проверить тип родительского объекта
			var parentItem = GetParent(EParentType.ptOwnerObject);

			if (parentItem.ItemType == ETreeItemType.titBlock)
			{
				if (FBID >= 0)
				{
					var bff = fb as IBrowseFB;
					if (bff != null)
					{
						// For a block item with a non-negative FBID, the pin is fetched by FBID
						// when the block supports IBrowseFB. Otherwise it is looked up by long
						// name.
						bff.GetItem(FBID, out var _, out var otherPin);
						return new RTPinHlp(otherPin);
					}
				}
				// ФБ является функциональным блоком
				object pin = ((IFunkBlock)fb).Item(PinLongName);
				
			    return new RTPinHlp(pin);
			}

			// Проверить режим выполнения.
			if (PinType == PinTypes.PT_POUT || PinType == PinTypes.PT_POUT)
			{
				((IBrowseFB)fb).GetItem(0x0FFF0000, out _, out var _pin);

				return new RTPinHlp(_pin);
			}

			// For everything else, the pin type in the ID decides whether the RT block's input or
			// output is returned.
			if (pinId.PinType == PinTypes.PT_PIN)
			{
				// Получить вход
				IRTBlock rtBlock = (IRTBlock)fb;
				rtBlock.GetPin(out var pin);

				return new RTPinHlp(pin);
			}
			else
			{
				// Получить выход
				IRTBlock rtBlock = (IRTBlock)fb;
				rtBlock.GetPout(out var pin);

				return new RTPinHlp(pin);
			}
        }

        /// <summary>
        /// Получает RTPin для по объекту, созданному методом RTObject.GetObject
        /// </summary>
        /// <param name="stateId">Идентификатор состояния объекта-дерева, привязанного к вызывающему коду.</param>
        /// <returns>RTPin, привязанный к вызывающему коду.</returns>
        public RTPinHlp GetRTPin(long stateId)
        {
            // Получить объект
            object fb = GetObject(stateId);

            // Проверить тип родительского объекта
            ITreeItemHlp parentItem = GetParent(EParentType.ptOwnerObject);

            if (parentItem.ItemType == ETreeItemType.titBlock)
            {   // ФБ является функциональным блоком

                if (FBID >= 0)
                {
                    IBrowseFB bff = fb as IBrowseFB;
                    if (bff != null)
                    {
                        NativePinTypes np;
                        object otherPin;
                        bff.GetItem(FBID, out np, out otherPin);
                        return new RTPinHlp(otherPin);
                    }
                }
               
                object pin = ((IFunkBlock)fb).Item(PinLongName);       // Получить устройство выполнения пина

                return new RTPinHlp(pin);
            }
			// Проверить режим выполнения.
			if (PinType == PinTypes.PT_POUT || PinType == PinTypes.PT_POUT)
			{
				((IBrowseFB)fb).GetItem(0x0FFF0000, out var _, out var _pin);

				return new RTPinHlp(_pin);
			}

			// Получить выход
			IRTBlock rtBlock = (IRTBlock)fb;
            // This overload takes no pin type and always returns the block's output.
            rtBlock.GetPout(out object result);

            return new RTPinHlp(result);
        }

        /// <summary>
        /// Возвращает значение пина по объекту
        /// </summary>
        /// <param name="stateId"></param>
        /// <returns></returns>
        public PinValue GetRTPinValue(long stateId)
        {
            // The RT pin wrapper is created for this one read and disposed as soon as the value
            // has been taken.
            using (RTPinHlp pin = GetRTPin(stateId))
            {
                return pin.Value;
            }
        }

        /// <summary>
        /// Возвращает исполняемый вход/выход пина, обеспечивающий доступ к соединенному входу или выходу противоположного типа
        /// <remarks>
        /// Если данный м0етод был вызван для выходного пина, возвращается 
        /// исполняемый входной пин, связанный с этим выходом.
        /// Если данный метод был вызван для входного пина, возвращается 
        /// исполняемый входной или выходной пин, связанный с входом
        /// </remarks>
        /// </summary>
        /// <returns>Исполняемый входной/выходной пин, связанный с данным пином, либо null, если
        /// ни один пин не связан</returns>
        public RTPinHlp GetConnectedRTPin()
        {
            return GetConnectedRTPin(false);
        }

        /// <summary>
        /// Возвращает исполняемый вход/выход пина, обеспечивающий доступ к соединенному входу или выходу противоположного типа
        /// <remarks>
        /// Если данный м0етод был вызван для выходного пина, возвращается 
        /// исполняемый входной пин, связанный с этим выходом.
        /// Если данный метод был вызван для входного пина, возвращается 
        /// исполняемый входной или выходной пин, связанный с входом
        /// </remarks>
        /// </summary>
        /// <param name="callSendPinSpace">Вызывать метод SendPinSpace объекта-предка, если требуется</param>
        /// <returns>Исполняемый входной/выходной пин, связанный с данным пином, либо null, если
        /// ни один пин не связан</returns>
        public RTPinHlp GetConnectedRTPin(bool callSendPinSpace)
        {
            return GetConnectedRTPin(callSendPinSpace, 0);
        }

        /// <summary>
        /// Возвращает исполняемый вход/выход пина, обеспечивающий доступ к соединенному входу или выходу противоположного типа
        /// <remarks>
        /// Если данный м0етод был вызван для выходного пина, возвращается 
        /// исполняемый входной пин, связанный с этим выходом.
        /// Если данный метод был вызван для входного пина, возвращается 
        /// исполняемый входной или выходной пин, связанный с входом
        /// </remarks>
        /// </summary>
        /// <param name="callSendPinSpace">Вызывать метод SendPinSpace объекта-предка, если требуется</param>
        /// <param name="objectStateId">Идентификатор состояния объекта-дерева для получения RTPin</param>
        /// <returns>Исполняемый входной/выходной пин, связанный с данным пином, либо null, если
        /// ни один пин не связан</returns>
        public RTPinHlp GetConnectedRTPin(bool callSendPinSpace, long objectStateId)
        {
            // Pins on this computer are read directly. Pins on other stations go through an RT pin
            // connected to the tree pin.
            if (IsCurrentComputerItem)
            {
                // A state ID of 0 or below selects the shared RT pin instead of the per-state one.
                return objectStateId > 0 ? GetRTPin(objectStateId) : GetRTPin();
            }

            RTPinHlp rtPin = RTPinHlp.CreateNew(Hlp.PinType.Pin, false, this, true);
            rtPin.ConnectToTreePin(this, callSendPinSpace, objectStateId);

            return rtPin;
        }

        /// <summary>
        /// Возвращает значение соединенного пина. Оптимальный способ
        /// </summary>
        /// <returns>Значение пина</returns>
        public PinValue GetConnectedRTPinValue()
        {
            if (IsCurrentComputerItem)
            {
                return GetRTPin(PinTypes.PT_POUT).Value;
            }

            // Remote access needs the owning computer's connected network proxy. Without the
            // computer or the proxy, the result is null.
            ComputerHlp currentComputer = GetParent(EParentType.ptServerContext) as ComputerHlp;

            if (currentComputer == null) return null;

            IRtNetworkManagerProxy proxy = currentComputer.RTComputer.ConnectedProxy;
            if (proxy == null) return null;

            RemoteItemCommandDef rdef = new RemoteItemCommandDef
            {
                Command = RemoteItemCommand.Read,
                TargetID = GetPinIDInItem(PinTypes.PT_POUT)
            };
            // One read command is sent, and the first returned value (or null) is the result.
            PinValue[] pinValues = proxy.ProcessRemoteItemCommands(RemoteItemCommand.Read, new RemoteItemCommandDef[] { rdef });
            if (pinValues == null)
                return null;

            return pinValues.FirstOrDefault();
        }

        /// <summary>
        /// Возвращает список элементов, которые соединены с данным пином или обладают конкретными отношением соединения, описанным маской
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public System.Collections.IEnumerable EnumConnections(EConnectionTypeMask mask)
        {
            return new IEnumerableFromEnumerator(_treePin.EnumConnections((uint)mask));
        }

        /// <summary>
        /// Возвращает массив выводов, соединенных с данным пином.
        /// </summary>
        /// <returns>Массив выводов, соединенных с данным выводом</returns>
        public virtual ITreePinHlp[] GetConnections(EConnectionTypeMask mask)
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            foreach (ITreePin treePin in EnumConnections(mask))
                result.Add(ITreeObjectHlp.CreateHlp(treePin));
            // An empty enumeration gives an empty array, never null.
            return (ITreePinHlp[])result.ToArray(typeof(ITreePinHlp));
        }

        /// <summary>
        /// Возвращает массив выводов, соединенных с данным пином.
        /// </summary>
        /// <returns>Массив выводов, соединенных с данным выводом</returns>
        public virtual ITreeObjectHlp[] GetTreeObjectConnections(EConnectionTypeMask mask)
        {
            System.Collections.ArrayList result = new System.Collections.ArrayList();
            foreach (ITreeObject treePin in EnumConnections(mask))
                result.Add(ITreeObjectHlp.CreateHlp(treePin));
            return (ITreeObjectHlp[])result.ToArray(typeof(ITreeObjectHlp));
        }

        /// <summary>
        /// Устанавливает значение пина, соединенного с данным входным пином
        /// </summary>
        /// <param name="value">Новое значение входного пина</param>
        /// <param name="flags">Флаги запроса</param>
        /// <returns>
        /// true в случае успешной установки пина или false, если соединение выполнить не удалось
        /// </returns>
        public bool SetConnectedRTPinValue(PinValue value, ReceiveValueFlags flags = ReceiveValueFlags.rvfDirectReceive)
        {
            if (IsCurrentComputerItem)
            {
                // The local write goes straight to the VIN RT pin and always reports success.
                GetRTPin(PinTypes.PT_PIN).SetValue(value, flags);
                return true;
            }

            ComputerHlp currentComputer = GetParent(EParentType.ptServerContext) as ComputerHlp;

            if (currentComputer == null) return false;

            IRtNetworkManagerProxy proxy = currentComputer.RTComputer.ConnectedProxy;
            if (proxy == null) return false;

            RemoteItemCommandDef rdef = new RemoteItemCommandDef
            {
                Command = RemoteItemCommand.Write,
                TargetID = GetPinIDInItem(PinTypes.PT_PIN),
                InValue = value,
                ReceiveValueFlags = flags
            };
            // The reply to the remote write is not examined, so true only means the command was
            // sent.
            proxy.ProcessRemoteItemCommands(RemoteItemCommand.Write, new RemoteItemCommandDef[] { rdef });

            return true;
        }

        public bool SetConnectedRTPinValue(PinValue value, long stateId, ReceiveValueFlags flags = ReceiveValueFlags.rvfDirectReceive)
        {
            if (IsCurrentComputerItem)
            {
                // A positive state ID writes to the per-state instance of the object, and anything
                // else writes to the shared RT pin.
                if (stateId > 0)
                    GetRTPin(PinTypes.PT_PIN, stateId).SetValue(value, flags);
                else
                    GetRTPin(PinTypes.PT_PIN).SetValue(value, flags);
                return true;
            }

            ComputerHlp currentComputer = GetParent(EParentType.ptServerContext) as ComputerHlp;

            if (currentComputer == null) return false;

            IRtNetworkManagerProxy proxy = currentComputer.RTComputer.ConnectedProxy;
            if (proxy == null) return false;

            RemoteItemCommandDef rdef = new RemoteItemCommandDef
            {
                Command = RemoteItemCommand.Write,
                TargetID = GetPinIDInItem(PinTypes.PT_PIN),
                InValue = value,
                ReceiveValueFlags = flags,
                StateID = stateId
            };
            // As with the overload above, true only means the write command was sent.
            proxy.ProcessRemoteItemCommands(RemoteItemCommand.Write, new RemoteItemCommandDef[] { rdef });

            return true;
        }



        /// <summary>
        /// Возвращает начальное значение для вывода на основе текущих данных (константа, преформат).
        /// </summary>
        /// <param name="checkRTValue">Учитывать горячий старт, если он включен в проекте</param>
        /// <returns>Начальное значение.</returns>
        public object GetInitialValue(bool checkRTValue)
        {
            object initialValue = null;
            // A stored hot-restart value is preferred only when the caller asks for it, the pin
            // stores hot restart and the settings include it in the configuration. A null stored
            // value falls through to the design values.
            if (checkRTValue && StoreHotRestart && HotRestartElementSettings.IncludeInConfig)
            {
                object confinitialValue = RTInitialValue;
                if (confinitialValue != null)
                    initialValue = confinitialValue;
            }
            if (initialValue == null)
            {
                // A scanned pin has an initial value only when its pre-value is enabled. Otherwise
                // the method returns null at once and skips the type default below.
                if (ScanType == PinScanType.Scan)
                {
                    if (Properties.GetBoolProperty(CatID.General, (int)PropID.General.UsePreValue, false))
                        initialValue = Properties.GetProperty(CatID.General, (int)PropID.General.PreValue, false);
                    else
                        return null;
                }
                else
                    initialValue = Properties.GetProperty(CatID.General, (int)PropID.General.RedefConst, false);
                // Property 5 is the fallback whenever the constant (4) or the pre-value (8) is
                // null.
                if (initialValue == null)
                    initialValue = Properties.GetProperty(CatID.General, (int)PropID.General.Const, false);
            }

            try
            {
                Type valueType = DesignType;
                if (valueType != null)
                {
                    // A null value becomes the type's default: an empty string for string, zero
                    // for numbers, false for bool. Activator fails for reference types that have
                    // no parameterless constructor, and that failure ends in the catch below.
                    if (initialValue != null)
                        initialValue = ConversionUtils.Convert(initialValue, valueType);
                    else
                        if (valueType == typeof(string))
                            initialValue = "";
                        else
                            initialValue = Activator.CreateInstance(valueType);
                }
            }
            catch (Exception)
            {
                // Any conversion failure yields null rather than an exception, so callers must
                // accept null as a possible result.
                return null;
            }
            return initialValue;
        }

        /// <summary>
        /// Получает закрытый и открытый интервалы шкалы, либо null, если шкала не является интервальной.
        /// </summary>
        /// <param name="hasIntervalScale">Если false - шкала отсутствует либо не является интервальной</param>
        /// <param name="scaleLo">Нижняя граница интервальной шкалы</param>
        /// <param name="scaleHi">Верхняя граница интервальной шкалы</param>
        public void GetIntervalScale(out bool hasIntervalScale, out double scaleLo, out double scaleHi)
        {
            IPinScaleHlp pinScaleHlp = PinScale;
            // Only interval scales report bounds. The error text, pattern and colour outputs are
            // read and then discarded.
            if (pinScaleHlp != null && pinScaleHlp.ScaleType == EScaleType.ST_INTERVAL)
            {
                hasIntervalScale = true;

                string errorMessage; //заглушка
                short intervalPattern; //заглушка
                int fillColor; //заглушка

                pinScaleHlp.GetInterval(out scaleLo, out scaleHi,
                    out errorMessage,
                    out intervalPattern,
                    out fillColor);
            }
            else
            {
                // Without an interval scale both bounds are 0, so callers must check
                // hasIntervalScale.
                hasIntervalScale = false;
                scaleLo = 0;
                scaleHi = 0;
            }
        }

        /// <summary>
        /// Получает внутренние выводы отдельного аспекта для ФБ.
        /// </summary>
        /// <param name="groupIndex">Аспект для получения.</param>
        /// <returns>Массив пинов в данном аспекте с учетом фильтрации по выводам (для блок-диаграмм, составных блоков и терминалов).</returns>
        public InnerPinHlp[] GetInnerPins(int groupIndex)
        {
            if (ObjectType != EObjectType.otBlock && ObjectType != EObjectType.otPoligonFB)
                return new InnerPinHlp[0];

            return GetInnerPins(groupIndex, _treePin.RTBlock);
        }

        /// <summary>
        /// Получает внутренние выводы отдельного аспекта для ФБ.
        /// </summary>
        /// <param name="groupIndex">Аспект для получения.</param>
        /// <param name="fb">Блок, у которого получить эти пины.</param>
        /// <returns>Массив пинов в данном аспекте с учетом фильтрации по выводам (для блок-диаграмм, составных блоков и терминалов).</returns>
        public InnerPinHlp[] GetInnerPins(int groupIndex, object fb)
        {
            if (ObjectType != EObjectType.otBlock && ObjectType != EObjectType.otPoligonFB)
                return new InnerPinHlp[0];

            InnerPinHlp[] result;
            List<InnerPinHlp> innerPinsList = new List<InnerPinHlp>();

            var fbControl = (IFBControl)fb;

            // One InnerPinHlp is created for each item in the group, in index order. Only blocks
            // and polygon FBs have inner pins.
            int count = fbControl.get_ItemCount(groupIndex);
            for (int i = 0; i < count; i++)
            {
                innerPinsList.Add(new InnerPinHlp(this, fb, groupIndex, i));
            }

            result = innerPinsList.ToArray();
           
            return result;
        }

        /// <summary>
        /// Возвращает PinIDInItem данного пина, рассматриванного как выход (или вход при соответствующем HostType)
        /// </summary>
        /// <returns></returns>
        public PinIDInItem GetPinIDInItemAsPout()
        {
            // A block output is addressed through its VIN side, and every other object through
            // MOUT.
            return GetPinIDInItem(ObjectType == EObjectType.otBlockOutput ? PinTypes.PT_PIN : PinTypes.PT_POUT);
        }

        /// <summary>
        /// Возвращает PinIDInItem данного пина. 
        /// </summary>
        /// <param name="pinType">Тип пина в объекте-дереве, IDInItem которого необходимо получить</param>
        /// <returns>PinIDInItem данного пина</returns>
        public virtual PinIDInItem GetPinIDInItem(PinTypes pinType)
        {
            // Direct IDs always use sub-index 0.
            return new PinIDInItem(ID, 0, pinType, ItemPinType.Direct);
        }

        /// <summary>
        /// Устанавливает режим значения пина
        /// </summary>
        /// <param name="mode">Задаваемый режим</param>
        public void SetPinDataMode(EPinDataMode mode)
        {
            _treePin.SetPinDataMode(mode);
        }

        /// <summary>
        /// Проверяет, может ли пин получать данные из sourcePin при связывании под курсором.
        /// Например, запрещается входным пинам получать данные из входных атрибутов и событий.
        /// </summary>
        /// <param name="sourcePin">Источник данных</param>
        /// <returns>true, если можно получить данные из другого пина, false в противном случае</returns>
        public virtual bool ReceiveDataFrom(ITreePinHlp sourcePin)
        {
            // A pin of type titSpace may take data from any pin of another item type. A pin of
            // another item type may never take data from a titSpace pin.
            if (ItemType == ETreeItemType.titSpace
                && sourcePin.ItemType != ETreeItemType.titSpace) return true;
            if (ItemType != ETreeItemType.titSpace
                && sourcePin.ItemType == ETreeItemType.titSpace) return false;

            if (ItemType == ETreeItemType.titSpace)
            {
                // Between two titSpace pins, the source must be a link or this pin must be an
                // attribute.
                return sourcePin.ObjectType == EObjectType.otLink ||
                    HostType == HostItemType.hitAttribute;
            }
            // Between two pins that are not titSpace, an attribute pin never takes data.
            return HostType != HostItemType.hitAttribute;
        }

        /// <summary>
        /// Преобразует значение к значимому типу данного пина в проекте
        /// </summary>
        /// <param name="value">Значение для преобразования</param>
        /// <returns>Преобразованное значение</returns>
        public object ConvertToDesignType(object value)
        {
            return ConversionUtils.Convert(value, DesignType);
        }

        /// <summary>
        /// Возвращает начальное значение пина для отчета (DateTime в виде OADate)
        /// </summary>
        /// <remarks>
        /// Использовать метод внутри RT
        /// </remarks>
        /// <returns>Отформатированное начальное значение вывода.</returns>
        public string GetDefaultValueForReport()
        {
            // DateTime pins report the current time as an OLE Automation date, not their
            // configured initial value.
            if (DesignType == typeof(DateTime))
                return DateTime.Now.ToOADate().ToString();
            else
            {
                object rawValue = DesignInitialValue ?? ConvertToDesignType(null);

                IPinScaleHlp pinScale = PinScale;
                string result = pinScale != null
                                    ? pinScale.FormatValueForReport(rawValue)
                                    : ConversionUtils.Convert<string>(rawValue);

                // An empty string value is shown as a placeholder word so that the input stays
                // visible in the report template.
                if (rawValue is string && string.IsNullOrEmpty(result))
                    result = "строка"; // Вход для строки в шаблоне отчета

                return result;
            }
        }

        /// <summary>
        /// Обрезает строковое значение до заданной длины.
        /// </summary>
        /// <param name="stringValue">Строковое значение.</param>
        /// <param name="maxChars">Максимальное количество символов.</param>
        /// <param name="appendDots">Нужно ли добавлять три точки в конец (при этом последние символы отбросятся).</param>
        /// <returns>Обрезанное значение.</returns>
        public static string TruncateString(string stringValue, int maxChars, bool appendDots)
        {
            string truncated;
            // stringValue must not be null. For example, "Temperature" with maxChars 5 gives
            // "Tempe", and with appendDots it gives "Tempe...", which is 8 characters long, so the
            // dots are added beyond the limit.
            if (maxChars >= stringValue.Length)
                truncated = stringValue.Substring(0, stringValue.Length);
            else
            {
                truncated = stringValue.Substring(0, maxChars);
                if (appendDots)
                    truncated += "...";
            }
            return truncated;
        }

        /// <summary>
        /// Проверяет, может ли данный вывод быть соединен с указанным выводом (в следствие отложенного соединения).
        /// </summary>
        /// <param name="connectedPin">Пин, для которого проверяется возможность соединения.</param>
        /// <returns>true, если этот пин может быть соединен с указанным выводом.</returns>
        public bool CanConnectDelayed(ITreePinHlp connectedPin)
        {
            return connectedPin.PoutForPin != null;
        }

        /// <summary>
        /// Проверяет, может ли данный вывод быть соединен с указанным выводом.
        /// </summary>
        /// <param name="connectedPin">Пин, для которого проверяется возможность соединения.</param>
        /// <returns>true, если этот пин может быть соединен с указанным выводом.</returns>
        public virtual bool CanConnect(ITreePinHlp connectedPin)
        {
            // A pin cannot connect to itself.
            if (connectedPin == this)
                return false;
            if (connectedPin.ObjectType == EObjectType.otLink)
            {
                if (ObjectType == EObjectType.otLink)
                {
                    ITreePinHlp[] connectedPinPoutConnections = connectedPin.GetConnections(EConnectionTypeMask.ctGeneric);
                    ITreePinHlp[] targetPinPoutConnections = GetConnections(EConnectionTypeMask.ctGeneric);
                    // Two links may connect unless each already has a pout and exactly one generic
                    // connection.
                    return ((connectedPin.PoutForPin == null)
                        || (connectedPinPoutConnections.Length != 1)
                        || (PoutForPin == null)
                        || (targetPinPoutConnections.Length != 1));
                }
                if (ObjectType == EObjectType.otBlockOutput)
                {
                    if (PoutForPin == null)
                        return true;
                }
                if (IsPout(PinType))
                {
                    if (connectedPin.PoutForPin == null)
                        return true;
                }
            }
            else if (connectedPin.ObjectType == EObjectType.otBlockOutput)
            {
                if (ObjectType == EObjectType.otLink)
                {
                    if (connectedPin.PoutForPin == null)
                        return true;
                }
                else if (IsPout(PinType))
                {
                    if (connectedPin.PoutForPin == null)
                        return true;
                }
            }
            // Whatever the cases above, a target whose type is an output pin type is always
            // accepted.
            if (IsPout(connectedPin.PinType))
                return true;

            return false;
        }

        /// <summary>
        /// Выполняет присоединение данного пина к указанному
        /// </summary>
        /// <param name="pin">Пин, к которому выполняется присоединение</param>
        public virtual void Connect(ITreePinHlp pin)
        {
            // Project links may be changed only at design time. Connect, the overload below and
            // Disconnect throw in runtime.
            if (Project.InRuntime)
                throw new Exception("Изменение проекта в режиме исполнения запрещено.");

            // The order of these checks fixes which side's name-based connect call is made.
            // Disconnect repeats the same order so that it undoes exactly what Connect did.
            if ((ObjectType == EObjectType.otLink) && (pin.PinType == PinTypes.PT_PIN))
                TreePin.ConnectByName(pin.FullName, 1, 0);
            else if ((PinType == pin.PinType) && ((HostType == HostItemType.hitAttribute) ||
                                                  (pin.HostType == HostItemType.hitAttribute) ||
                                                  (PinType == PinTypes.PT_POUT)))
                ((IConnect)TreeObject).Connect(pin.TreeObject, 1, 1);
            else if (IsPinNotPout)
                pin.TreePin.ConnectByName(FullName, 1, 0);
            else
                TreePin.ConnectByName(pin.FullName, 1, 0);
        }

        /// <summary>
        /// Выполняет присоединение данного пина к указанному с заданным типом соединения
        /// </summary>
        /// <param name="pin">Пин, к которому выполняется присоединение</param>
        /// <param name="connectionType">Тип соединения</param>
        public virtual void Connect(ITreePinHlp pin, EConnectionType connectionType)
        {
            if (Project.InRuntime)
                throw new Exception("Изменение проекта в режиме исполнения запрещено.");

            // ctGenericPin makes the other pin connect to this one by name. Other types, except
            // IConnect, make this pin connect to the other.
            if (connectionType == EConnectionType.ctIConnect)
                ((IConnect)TreeObject).Connect(pin.TreeObject, 1, 1);
            else if (connectionType == EConnectionType.ctGenericPin)
                pin.TreePin.ConnectByName(FullName, 1, 0);
            else
                TreePin.ConnectByName(pin.FullName, 1, 0);
        }


        /// <summary>
        /// Выполняет отсоединение данного пина от указанного
        /// </summary>
        /// <param name="pin">Пин, от которого выполняется отсоединение</param>
        public virtual void Disconnect(ITreePinHlp pin)
        {
            if (Project.InRuntime)
                throw new Exception("Изменение проекта в режиме исполнения запрещено.");

            if ((ObjectType == EObjectType.otLink) && (pin.PinType == PinTypes.PT_PIN))
                TreePin.DisconnectByName(pin.FullName, 1, 0);
            else if ((PinType == pin.PinType) && ((HostType == HostItemType.hitAttribute) ||
                                                  (pin.HostType == HostItemType.hitAttribute) ||
                                                  (PinType == PinTypes.PT_POUT)))
                ((IConnect)TreeObject).DisconnectByString(pin.FullName, 1, 1);
            else if (IsPinNotPout)
                pin.TreePin.DisconnectByName(FullName, 1, 0);
            else
                TreePin.DisconnectByName(pin.FullName, 1, 0);
        }
        #endregion

        #region Таскинг для одноразового присваивания

        /// <summary>
        /// Добавляет задание принудительного присваивания переменной (пину) значения, которое будет вычислено только
        /// после обработки задания на присваивание пина или по завершении цикла.
        /// </summary>
        /// <param name="value">Значение, присваиваемое пину.</param>
        /// <param name="nextValue">Другое значение, которое будет присвоено пину закрытия состояния объектом.</param>
        public void AddAssignValueTask(object value, object nextValue)
        {
            ITreeItemHlp _container = GetParent(EParentType.ptContainer);

            if ((_container != null) && 
                (ObjectType == EObjectType.otAttribute) &&
                (GetConnections(EConnectionTypeMask.ctIConnect).Length == 0))
            { // Оптимизация по вызову через AddTask
                var sfb = (IMSController)_container.FBObject;
                // The container's controller gives the RT pin directly, without going through the
                // task queue.
                RTPinHlp _pin = new RTPinHlp(sfb.GetRTPin(ID, 1, PinTypes.PT_POUT, EItemPinType.iptDirect), this, false);
                _pin.SetValue(new PinValue(value));

                if (nextValue != null) {
                    RTPinHlp _pin2 = new RTPinHlp(sfb.GetRTPin(ID, 2, PinTypes.PT_POUT, EItemPinType.iptDirect), this, false);
					_pin2.SetValue(new PinValue(nextValue));
				}
			}
            else
            {
                taskClass task = new taskClass();
                // In the task path both values go to the pin's task queue, so they are applied by
                // the runtime and not written immediately.
                task.put_AssignValueEx(value, DateTime.MinValue, 0x80C0u);
                task.NextAssignValue = nextValue;
                TreePin.AddTask(task, false);
            }
        }

        /// <summary>
        /// Добавляет задание принудительного присваивания переменной (пину) значения без вычисления.
        /// </summary>
        /// <param name="value">Значение, присваиваемое пину.</param>
        public void AddAssignPinValueTask(PinValue value)
        {
            taskClass task = new taskClass();
            // The pin value's own time and quality code are passed along, unlike
            // AddAssignValueTask.
            task.put_AssignValueEx(value.Value, value.Time, value.Quality.Code);
            TreePin.AddTask(task, false);
        }
        #endregion

        /// <summary>
        /// Устанавливает значение свойства пина архивируетмый или неархивируемый.
        /// </summary>
        public void SetWritingArchiveAttribute()
        {
            TreePin.SetWritingArchiveAttribute();
        }

        /// <summary>
        /// Возвращает элемент архива для конкретного времени жизни состояния объекта или мгновенного значения, если архива нет, или состояние объекта уже уничтожено
        /// </summary>
        /// <returns>Элемент архива или фиктивное хранилище</returns>
        public IArchiveItemHandle GetArchiveHandle(long objectStateId)
        {
            var archivedPin = ArchiveSourcePin;
            // A zero state ID means no object-state archive, so the archive source pin itself is
            // the handle.
            if (objectStateId == 0)
                return archivedPin; //для терминальных пинов не указывается
            if (!RTManager.HasInstance)
                return archivedPin;
            // GetPinArchiveCombineId takes archivedPin by ref and may replace it, so the handle
            // name and ID below use the pin it returns.
            int combineId = RTManager.Instance.GetService<IOcRtManager>()
                .GetPinArchiveCombineId(ref archivedPin, objectStateId);
            // A combine ID of 0 means there is no per-state archive. In that case the plain source
            // pin is returned.
            if (combineId != 0)
                return DataArchiveServer.CreateItemHandle(archivedPin,
                    DisplayName + "." + archivedPin.ID + "." + objectStateId,
                    combineId, DesignType, objectStateId);
            return archivedPin;
        }

        /// <summary>
        /// Возвращает архивную запись пина для определенного состояния объекта-дерева
        /// </summary>
        /// <remarks>
        /// Использовать метод внутри RT
        /// </remarks>
        /// <param name="objectStateId">идентификатор состояния объекта</param>
        /// <returns>Архивная запись пина</returns>
        public PinDataArchiveHlp GetDataArchiveItem(long objectStateId)
        {
            return new PinDataArchiveHlp(DataArchiveServer.GetItem(GetArchiveHandle(objectStateId)));
        }

	    /// <summary>
        /// Код выполнения действия для вывода.
        /// </summary>
        /// <param name="index">Действие для выполнения.</param>
        public KeyUpHandler RunAction(string index)
        {
            PinActionController controller = new PinActionController(this);

            return controller.Run();
        }

        /// <summary>
        /// Возвращает архивную запись для вывода
        /// </summary>
        private PinDataArchiveHlp GetArchive(ArchivesManager manager)
        {
            // Throws unless DoArchiving is true.
            if (!DoArchiving)
                throw new Exception("Не задано архивирование для " + DisplayName);

            return manager.GetArchiveForPin(this).GetPin(ID);
        }

        #region IArchiveItemHandle

        /// <summary>
        /// Возвращает Id интервала для интервального пина или 0, если пин не является интервальным
        /// </summary>
        public int IntervalId
        {
            get
            {
                // If reading the interval ID throws, the exception is traced and 0 is cached.
                // Later calls then return 0 without retrying until itUpdated or itEditUpdated
                // resets the cache.
                if (_intervalId == null)
                {
                    int intervalId = 0;
                    try
                    {
                        EScaleType scaleType;
                        ((IPinScale)_treePin).get_IntervalID(out intervalId, out scaleType);
                    }
                    catch (Exception ex)
                    {
                        TimedTrace.WriteException(ex);
                    }

                    _intervalId = intervalId;
                }
                return _intervalId.Value;
            }
        }

        int IArchiveItemHandle.ItemID
        {
            get { return ID; }
        }

        Type IArchiveItemHandle.ValueType
        {
            get { return DesignType; }
        }

        ITreeObjectHlp IArchiveItemHandle.HostItem
        {
            get { return this; }
        }

        string IArchiveItemHandle.UniqueID
        {
            get
            {
                // UniqueID and FullId are both the invariant-culture text of the pin ID.
                return ((IArchiveItemHandle)this).ItemID.ToString(CultureInfo.InvariantCulture);
            }
        }


        string IArchiveItemHandle.FullId
        {
            get
            {
                return ((IArchiveItemHandle)this).ItemID.ToString(CultureInfo.InvariantCulture);
            }
        }
        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает имя данного пина для использования в архиве
        /// </summary>
        public string ArchiveName
        {
            // Falls back to DisplayName when no export name is set.
            get { return Properties.GetStringProperty(CatID.ArchiveExport, (int)PropID.ArchiveExport.DbName, true, DisplayName); }
        }

        #endregion

        #region Private data
        /// <summary>
        /// These class IDs mark repeater blocks, whose output is treated as carrying their input's
        /// archive.
        /// </summary>
        private readonly static Guid[] RepeatersCLSIDs = new []
        {
            new Guid("{BAF1E982-BDA4-11D5-8568-008048837C1A}"),//репитер функциональный
            new Guid("{880FE5C8-D651-4BF8-B65F-76F1F9CC49D9}"),//репитер динамический
            new Guid("{70DCDAC3-6291-4d41-882C-66BD279CBD10}") //репитер нелинейный
        };
        #endregion
    }
}
