using System;
using SelbeLia.Hlp;
using AlvaVio.Library;

namespace SelbeLia.Archive.Data.Filters
{
    public class InputLayerFilter : LayerFilterBase
    {
        private TimeSpan _changesPeriod = TimeSpan.Zero;
        /// <summary>
        /// Pending values are kept only for a zero deadband or a nonzero changes period; the
        /// parameterless constructor sets deadband 0, so it keeps them.
        /// </summary>
        private readonly bool _savePendingValue = true;
        private double? _deadband;
        private PinValue _lastValue;
        private PinValue _pendingValue;
        private TimeSpan _periodForceWrite = TimeSpan.Zero;

        public InputLayerFilter() : this(0, TimeSpan.Zero) {}

        public InputLayerFilter(double? deadband) : this(deadband, TimeSpan.Zero) {}

        public InputLayerFilter(double? deadband, TimeSpan changesPeriod)
        {
            _deadband = deadband;
            _changesPeriod = changesPeriod;
            _savePendingValue = ((_deadband == 0) || (_changesPeriod != TimeSpan.Zero));
        }

        public TimeSpan ChangesPeriod
        {
            get { return _changesPeriod; }
            set { _changesPeriod = value; }
        }

        public TimeSpan PeriodForceWrite
        {
	        get  {  return _periodForceWrite; }
	        set  {  _periodForceWrite = value; }
        }

        public override void AddValue(PinValue value)
        {
            lock (this)
            {
                // Если зона нечувствительности не задана либо значение НЕ выходит за её рамки, и прошло времени меньше периода принудительной записи 
                if ((!_deadband.HasValue || 
                    ((_lastValue != null) && _lastValue.EqualsWithDeadband(value, _deadband.Value))) && 
                    (_periodForceWrite == TimeSpan.Zero || ((_lastValue != null) && (_lastValue.Time + _periodForceWrite > value.Time))))
                {
                    // The latest dropped value is kept so the end of a flat stretch can still be
                    // written.
                    if (_savePendingValue && // есть необходимость 
                        (_lastValue != null) && // если попадание в зону нечувствительности не первый атрибут
                        (value.Time >= _lastValue.Time)) // время меньше порогового (если нет гарантии упорядоченности записей?) 
                        _pendingValue = value; // то запоминаем этот атрибут для записи позже
                    return;
                }

                // Необходимо ли записать значение, запомненное ранее?
                if ((_lastValue != null) && 
                    (_changesPeriod != TimeSpan.Zero) && 
                    ((value.Time - _lastValue.Time) > (_changesPeriod + _changesPeriod)))
                { // между текущим и запомненным есть перерыв больше, чем нужно для данного ItemValue (ItemValues) 

                    // Сначала запись того, что наблюдалось до перерыва 
                    if (_pendingValue != null)
                        _pendingValue = new PinValue(_pendingValue.Value, _pendingValue.Quality, value.Time - _changesPeriod);
                    else if (!object.Equals(_lastValue.Value, value.Value))
                        _pendingValue = new PinValue(_lastValue.Value, _lastValue.Quality, value.Time - _changesPeriod);
                }

                // Запись отложенного значения, если было сохранено 
                Flush();

                // The written value becomes the deadband reference for later values.
                _lastValue = value;
                _valuesToWrite.Add(_lastValue);
            }
        }
        public override void Flush()
        {
            lock (this)
            {
                if (_pendingValue != null)
                {
                    // A flushed pending value also becomes the reference for the next deadband
                    // check.
                    _lastValue = _pendingValue;
                    _valuesToWrite.Add(_pendingValue);
                    _pendingValue = null;
                }
            }
        }
        public override void Update()
        {
            base.Update();
        }
    }
}
