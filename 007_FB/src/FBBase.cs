using System;
using System.Runtime.InteropServices;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Pins;
using SelbeLia.Interfaces;
using SelbeLiaLib;

namespace FB
{
    /// <summary>
    /// Функциональный блок реального времени: к описанию ФБ (FBDesignBase) добавляет работу в цикле
    /// вычислений. Цикл и таймер среда исполнения передает через ITimerUser, режим (дизайн/исполнение)
    /// через IRTObject, пины сообщают о данных через IFastFBInternal. Наследник вычисляет в UpdateData,
    /// которую цикл вызывает после SetNeedUpdate.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("8C11604E-6B38-4C77-A547-5BB1B109D9D2")]
    public class FBBase : FBDesignBase, IFastFBInternal, ITimerUser, IRTObject
    {
        /// <summary> Цикл вычислений, в котором зарегистрирован ФБ </summary>
        [NonSerialized]
        protected CycleHlp _cycleRT;

        [NonSerialized]
        private object _timer;

        [NonSerialized]
        private int _indexInCycle = -1;

        /// <summary> ФБ в режиме проектирования (не исполняется) </summary>
        [NonSerialized]
        protected bool _designMode = true;

        /// <summary>
        /// Создает структуру дерева элементов ФБ заново (для наследников, чья карта зависит от настроек).
        /// </summary>
        public void DoInitObject()
        {
            InitObject();
        }

        /// <summary>
        /// Индекс ФБ в цикле вычислений; -1 - ФБ не зарегистрирован в цикле.
        /// </summary>
        public int IndexInCycle
        {
            get { return _indexInCycle; }
        }

        #region Runtime

        /// <summary>
        /// Переход в режим исполнения.
        /// </summary>
        protected virtual void ToRuntime()
        {
        }

        /// <summary>
        /// Переход в режим проектирования.
        /// </summary>
        protected virtual void ToDesign()
        {
        }

        /// <summary>
        /// Вычисление ФБ; вызывается циклом после запроса обновления (SetNeedUpdate).
        /// </summary>
        protected virtual void UpdateData()
        {
        }

        /// <summary>
        /// Вызывается, когда пин ФБ получил данные; по изменению значения запрашивает вычисление ФБ.
        /// </summary>
        protected virtual void OnPinReceive(int pinID, bool valueChanged)
        {
            if (valueChanged)
                SetNeedUpdate();
        }

        /// <summary>
        /// Запрашивает у цикла вычисление ФБ (UpdateData) в ближайшем такте.
        /// </summary>
        public void SetNeedUpdate()
        {
            CycleHlp cycle = _cycleRT;
            if (cycle != null && _indexInCycle >= 0)
                cycle.Update(_indexInCycle, true);
        }

        #endregion

        #region Pins values

        /// <summary>
        /// Выдает значение на пин с хорошим качеством и текущим временем.
        /// </summary>
        protected void SetPinValue(int pinID, object value)
        {
            PinByID(pinID).SetValue(new PinValue(value, PinQuality.Good, DateTime.UtcNow));
        }

        protected bool GetPinBool(int pinID)
        {
            return ConversionUtils.Convert<bool>(PinByID(pinID).GetValue());
        }

        protected string GetPinString(int pinID)
        {
            return ConversionUtils.Convert<string>(PinByID(pinID).GetValue());
        }

        /// <summary>
        /// Есть ли на пине значение (по качеству).
        /// </summary>
        protected bool IsValueExist(int pinID)
        {
            return PinByID(pinID).Value.Quality.ValueExists;
        }

        #endregion

        #region IFastFBInternal

        void IFastFBInternal.FastUpdateData(int lIndex, int lWave)
        {
            UpdateData();
        }

        /// <summary>
        /// Запрос данных пином; 0 - запрос принят.
        /// </summary>
        public virtual int FastRequestData(int lIndex, FastRequestDataType type)
        {
            return 0;
        }

        void IFastFBInternal.OnPinReceive(int nPinID, bool bValueChanged)
        {
            OnPinReceive(nPinID, bValueChanged);
        }

        #endregion

        #region ITimerUser

        object ITimerUser.Timer
        {
            get { return _timer; }
            set { _timer = value; }
        }

        object ITimerUser.Cycle
        {
            get { return _cycleRT == null ? null : _cycleRT.Cycle; }
            set { _cycleRT = value == null ? null : new CycleHlp(value); }
        }

        int ITimerUser.IndexInCycle
        {
            get { return _indexInCycle; }
            set { _indexInCycle = value; }
        }

        string ITimerUser.FullName
        {
            get { return TreeItemHlp == null ? GetType().FullName : TreeItemHlp.FullName; }
        }

        #endregion

        #region IRTObject

        void IRTObject.get_DesignMode(out int pbDesignMode)
        {
            pbDesignMode = _designMode ? 1 : 0;
        }

        /// <summary>
        /// Переключает режим; переход выполняется только при смене режима.
        /// </summary>
        void IRTObject.put_DesignMode(int bDesignMode)
        {
            bool designMode = bDesignMode != 0;
            if (designMode == _designMode)
                return;
            if (designMode)
            {
                ToDesign();
                _designMode = true;
            }
            else
            {
                _designMode = false;
                ToRuntime();
            }
        }

        #endregion
    }
}
