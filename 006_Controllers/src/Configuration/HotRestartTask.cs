using System.Xml.Serialization;
using Controllers.ControllerTypes;
using AlvaVio.Library;
using System.IO;

namespace Controllers.Configuration
{
    /// <summary>
    /// Task describing warm restart: save interval, validity time, storage place and redundant
    /// variable counts.
    /// </summary>
    public class HotRestartTask : TaskConfig
    {
        private short _flags;
        private string _restartStorePlace;    //Адрес, где хранится информация о "горячем" рестарте
        private ushort _dataSaveTimeout;    //Интервал сохранения информации о состоянии контроллера
        private uint _dataActualityTimeout;  //Время актуальности прочтенной информации о состоянии контроллера

        public HotRestartTask()
        {
        }

        public HotRestartTask(ControllerInstance instance, ControllerConfig config)
            : base(config)
        {
            TaskType = TaskTypes.HotRestart;
            // Null storage place becomes empty so the 20-byte field can still be written.
            _restartStorePlace = instance.RestartStorePlace == null ? string.Empty : instance.RestartStorePlace;
            _dataSaveTimeout = instance.DataSaveTimeout;
            _dataActualityTimeout = instance.DataActualityTimeout;

            _period = 1000; //1сек
            _flags = 0;
        }

        public override bool IsEmpty
        {
            get { return false; }
        }

        /// <summary>
        /// Адрес, где хранится информация о "горячем" рестарте
        /// </summary>
        public string RestartStorePlace
        {
            get { return _restartStorePlace; }
            set { _restartStorePlace = value; }
        }

        /// <summary>
        /// Интервал сохранения информации о состоянии контроллера
        /// </summary>
        public ushort DataSaveTimeout
        {
            get { return _dataSaveTimeout; }
            set { _dataSaveTimeout = value; }
        }

        /// <summary>
        /// Время актуальности прочтенной информации о состоянии контроллера
        /// </summary>
        public uint DataActualityTimeout
        {
            get { return _dataActualityTimeout; }
            set { _dataActualityTimeout = value; }
        }

        public override void WriteTaskBody(BinaryWriter w)
        {
            // Field order and sizes are fixed by the controller format: 2, 2, 4, 20, then three
            // 2-byte counts.
            w.Write(_flags);
            //Интервал сохранения информации о состоянии контроллера
            w.Write(_dataSaveTimeout);
            //Время актуальности прочтенной информации о состоянии контроллера
            w.Write(_dataActualityTimeout);
            //Адрес, где хранится информация о "горячем" рестарте
            w.Write(ConversionUtils.GetASCIIString(_restartStorePlace, 20));
            //Id Bool variable
            w.Write((ushort)_config.BoolUseRedundant);
            //Id Int variable
            w.Write((ushort)_config.IntUseRedundant);
            //Id Float variable
            w.Write((ushort)_config.FloatUseRedundant);
        }
    }
}
