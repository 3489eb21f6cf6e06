using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using SelbeLia.Controllers.RT.Drivers;
using SelbeLia.Controllers.RT.Services.ControllerManager;
using SelbeLia.Controllers.Services.ConfigurationService;
using SelbeLia.Scheme.Services.ValueType;
using TranslatorST;

namespace SelbeLia.Controllers.RT.Services.ItemDebug
{
    /// <summary>
    /// Подписка на текущее значение переменной элемента в узле: путь задается от элемента верхнего уровня
    /// (объявления POU или объекта). Подписка выполняется в сессии узла, к которому относится элемент, при
    /// обращении к значению или записи, пока сессия запущена.
    /// </summary>
    public class ItemDebugSubscription : ISubscribeValueReceiver, INotifyPropertyChanged, IDisposable
    {
        private readonly ItemInstance _topItem;
        private readonly string _path;
        private readonly ItemInstance _valueItem;
        private readonly IType _dataType;

        private ControllerSession _session;
        private SubscribeItemDef _itemDef;
        private int _subscriptionId;
        private object _value;
        private bool _hasValue;
        private bool _isBlocked;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Подписка на переменную path элемента topItem; значение форматируется по типу элемента valueItem.
        /// </summary>
        public ItemDebugSubscription(ItemInstance topItem, string path, ItemInstance valueItem)
        {
            _topItem = topItem;
            _path = path;
            _valueItem = valueItem;
            _dataType = ValueTypeService?.ValueTypeDef?.IType;
        }

        /// <summary>
        /// Подписка на переменную path элемента topItem заданного типа (null - тип неизвестен).
        /// </summary>
        public ItemDebugSubscription(ItemInstance topItem, string path, IType type)
        {
            _topItem = topItem;
            _path = path;
            _dataType = type;
        }

        private ValueTypeService ValueTypeService => _valueItem?.GetService<ValueTypeService>();

        /// <summary>
        /// Сессия узла элемента запущена, и переменная в ней найдена.
        /// </summary>
        public bool CanShowValue => Subscribe();

        public object RawValue => Subscribe() ? _value : null;

        /// <summary>
        /// Значение; запись сохраняет признак блокировки.
        /// </summary>
        public object Value
        {
            get { return RawValue; }
            set { WriteValue(value, _isBlocked); }
        }

        /// <summary>
        /// .NET-тип значения по типу переменной (object - тип неизвестен).
        /// </summary>
        public Type ValueType => (_dataType != null ? ValueTypeService.GetNetValueType(_dataType) : null) ?? typeof(object);

        public bool IsGood => Subscribe() && _hasValue;

        /// <summary>
        /// Значение заблокировано в узле; установка записывает текущее значение с новым признаком.
        /// </summary>
        public bool IsBlocked
        {
            get { return _isBlocked; }
            set { WriteValue(Value, value); }
        }

        public string FormattedValue
        {
            get
            {
                if (!IsGood)
                    return "";
                var valueTypeService = ValueTypeService;
                return valueTypeService != null ? valueTypeService.ConvertValue(_value) : Convert.ToString(_value);
            }
        }

        public string FullFormattedValue => FormattedValue;

        public ObservableCollection<string> StandartValues => ValueTypeService?.StandartValues;

        /// <summary>
        /// Записать значение (строка переводится по типу элемента); isBlocked - значение блокируется в узле.
        /// </summary>
        public bool WriteValue(object value, bool isBlocked)
        {
            if (!Subscribe())
                return false;
            var valueTypeService = ValueTypeService;
            if (value is string && valueTypeService != null)
                value = valueTypeService.StringToValue((string)value);
            if (!_session.SubscribeControlDriver.WriteData(_itemDef, value, isBlocked, true))
                return false;
            _isBlocked = isBlocked;
            return true;
        }

        /// <summary>
        /// Подписывается в текущей сессии узла; при смене сессии подписка выполняется заново.
        /// </summary>
        private bool Subscribe()
        {
            lock (this)
            {
                var session = _topItem?.FindService<ControllerManagerService>(true)?.Session;
                if (session == null || session.SubscribeControlDriver == null)
                {
                    Unsubscribe();
                    return false;
                }
                if (session == _session)
                    return _itemDef != null;

                Unsubscribe();
                _session = session;
                try
                {
                    _itemDef = session.Config.GetItemDefForItem(_topItem, _path);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex, _topItem, _path);
                    _itemDef = null;
                }
                if (_itemDef == null)
                    return false;
                _subscriptionId = session.SubscribeControlDriver.Subscribe(_itemDef, this, _dataType);
                return true;
            }
        }

        private void Unsubscribe()
        {
            if (_session != null && _itemDef != null)
                _session.SubscribeControlDriver?.Unsubscribe(_subscriptionId, this);
            _session = null;
            _itemDef = null;
            _hasValue = false;
        }

        public void OnValueReceived(ControllerSession session, SubscribeItemDef itemDef, object value, bool blocked)
        {
            if (session != _session)
                return;
            var blockedChanged = _isBlocked != blocked;
            _value = value;
            _hasValue = true;
            _isBlocked = blocked;
            NotifyPropertyChanged(nameof(Value));
            NotifyPropertyChanged(nameof(FormattedValue));
            if (blockedChanged)
                NotifyPropertyChanged(nameof(IsBlocked));
        }

        private void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public void Dispose()
        {
            lock (this)
            {
                Unsubscribe();
            }
        }

        public override string ToString()
        {
            return $"{_topItem}:{_path}";
        }
    }
}
