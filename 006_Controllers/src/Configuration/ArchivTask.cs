/*
 * Builds the binary configuration block for an archiving task from a controller instance's archive
 * settings. The constructor copies the storage place, retention period, size limit, sampling
 * period and reserved parameter count, and turns instance options into flag bits. WriteTaskBody
 * writes the flags, retention period, size limit and store name. It then writes either this task's
 * own settings blocks, when the archive config goes to a separate file, or the base task body.
 * WriteTaskSettings writes either the time period alone or an extended block that holds per-pin
 * deadbands read from the host object's proxy pins.
 */
using System;
using System.IO;
using AlvaVio.Library;

namespace Controllers.Configuration
{
    public class ArchivTask : TaskConfig
    {

        #region Методы

        public ArchivTask(ControllerTypes.ControllerInstance instance, ControllerConfig config, uint maxArchivSize) : base(config)
        {
            _instance = instance;
            base.TaskType = TaskTypes.Archiv;
            // A missing store place is kept as an empty string.
            _storePlace = instance.ArchiveStorePlace ?? string.Empty;
            _dataStoragePeriod = instance.DataStoragePeriod;
            _maxArchivSize = maxArchivSize;
            _archiveByTimePeriod = instance.ArchiveByTimePeriod;
            // Unchecked conversion keeps only the low 16 bits, so counts above 32767 wrap.
            _reservedArchiveParamsCount = (short)instance.ReservedArchiveParamsCount;
            if (instance.UseDeadbandInArchive)
            {
                // Deadband is set together with the extended-config bit because WriteTaskSettings
                // only writes deadbands in its extended branch.
                _flags |= ArchivTaskFlags.UseExtendedConfig | ArchivTaskFlags.UseParametersDeadband;
            }
            if (instance.StoreArchiveConfig)
            {
                _flags |= ArchivTaskFlags.EnableArchiveConfigFile;
            }
            if (instance.StoreInFlash)
            {
                _flags |= ArchivTaskFlags.StoreArchiveInFlash;
                // The flash save interval becomes the task period in milliseconds, e.g. 5 minutes
                // gives 300000; fractions of a millisecond are truncated by the cast.
                _period = (int)instance.StoreInFlashPeriod.TotalMilliseconds;
            }
            else
            {
                _period = 1000;
            }
            // Set for every instance, whatever the other options.
            _flags |= ArchivTaskFlags.AddTwoArchivingEvents;
            
        }
        /// <summary>
        /// Leaves _instance null, so CountParamsInMainConfig, WriteTaskBody and WriteTaskSettings
        /// need an object built by the other constructor.
        /// </summary>
        public ArchivTask()
        { }

        
        #endregion

        #region Поля

        /// <summary>
        /// Combination of ArchivTaskFlags bits; WriteTaskBody writes it as Int16, so only the low
        /// 16 bits reach the stream.
        /// </summary>
        private ArchivTaskFlags _flags = 0;

        //Имя хранилища на контроллере
        private string _storePlace = "";
        //Период хранения данных
        private uint _dataStoragePeriod = 0;
        //Ограничение на размер файла архива
        private uint _maxArchivSize = 0;

        private ControllerTypes.ControllerInstance _instance;

        //"Период архивации по времени при использовании дельты" или "Период взятия пробы"
        private int _archiveByTimePeriod = 0;

        //"Количество резервных параметров архива"
        private Int16 _reservedArchiveParamsCount = 0;

        private int _taskID;
        #endregion

        [Flags]
        public enum ArchivTaskFlags : int
        {
            UseExtendedConfig = 0x01, // включить расширенный файл конфигурации вместе с мастер-конфигуратором
            UseParametersDeadband = 0x02, // Применить "Мертвая зона" для параметров
            AddTwoArchivingEvents = 0x0004, // Включить события: 1007-"Файл архива создан" и 1008-"Файл архива заполнен"
            ParamValue8B = 0x0008, //Значения параметров в архиве: 1 - VT_R8, 0 - VT_R4
            ArchiveTrimResponse = 0x0010, //Делать запрос на архиватор о выделении архива
            ArchiveFromMultiple = 0x0020, //Разделять архив на несколько
            EnableArchiveConfigFile = 0x0040, // Архив в отдельном конфиг файле
            StoreArchiveInFlash = 0x0080, // Архив хранить во flash
        }

        /// <summary>
        /// Zero when the archive config is stored separately, so the extended settings then carry
        /// no per-pin deadbands; otherwise one entry per task pin.
        /// </summary>
        public int CountParamsInMainConfig
        {
            get
            {
                return _instance.StoreArchiveConfig ?
                    0 :
                    _taskPins.Count;
            }
        }

        #region Свойства

        public string StorePlace
        {
            get { return _storePlace; }
            set { _storePlace = value; }
        }

        public uint DataStoragePeriod
        {
            get { return _dataStoragePeriod; }
            set { _dataStoragePeriod = value; }
        }

        public uint MaxArchivSize   
        {
            get { return _maxArchivSize; }
            set { _maxArchivSize = value; }
        }

        /// <summary>
        /// Always reports non-empty, regardless of pins or settings.
        /// </summary>
        public override bool IsEmpty
        {
            get { return false; }
        }

        public ArchivTaskFlags Flags
        {
            get { return _flags; }
        }

        public int TaskID
        {
            get { return _taskID; }
            set { _taskID = value; }
        }

        #endregion

        /// <summary>
        /// Field order is fixed: Int16 flags, uint retention period, uint size limit, the store
        /// place cut or padded to 20 ASCII characters, then the settings.
        /// </summary>
        public override void WriteTaskBody(BinaryWriter w)
        {
            w.Write((Int16)Flags);
            w.Write(_dataStoragePeriod);
            w.Write(_maxArchivSize);
            w.Write(ConversionUtils.GetASCIIString(_storePlace, 20));

            if (_instance.StoreArchiveConfig)
            {
                // A zero UInt16 is written before each of the two settings blocks.
                w.Write((UInt16)0);
                WriteTaskSettings(w);
                w.Write((UInt16)0);
                WriteTaskExtendedSettings(w);
            }
            else
            {
                base.WriteTaskBody(w);
            }
        }

        /// <summary> Сброс настроек задачи в поток </summary>
        public override void WriteTaskSettings(BinaryWriter w)
        {
            // Without extended config the settings are only the 4-byte time period.
            if ((Flags & ArchivTaskFlags.UseExtendedConfig) == 0)
            {
                w.Write(_archiveByTimePeriod);
                return;
            };
            if ((Flags & ArchivTaskFlags.UseExtendedConfig) != 0)
            {
                Int16 sizeParam = (Flags & ArchivTask.ArchivTaskFlags.UseParametersDeadband) != 0 ? (Int16)4 : (Int16)0;
                // Size is count times item size plus 10, e.g. 3 pins with deadband give 3*4+10 =
                // 22, and 10 without deadband.
                w.Write((Int16)(CountParamsInMainConfig * sizeParam + sizeof(int) + sizeof(int) + sizeof(Int16)));
                w.Write(sizeParam);
                ControllerTypes.ControllerHostObject hostObject = (ControllerTypes.ControllerHostObject)_instance.HostObject;
                // The deadband array is written only when deadband is on and the main config
                // counts pins.
                if (sizeParam > 0 && CountParamsInMainConfig > 0)
                {
                    foreach (TaskPinDef pinDef in _taskPins)
                    {
                        double deadband = 0;
                        // Pins without a global id, or a host without a proxy, get deadband 0.
                        if (pinDef.IdGlobal >= 0 && hostObject.ProxyFB != null)
                        {
                            RT.ControllerPin pin = (RT.ControllerPin)hostObject.ProxyFB.GlobalGroup[pinDef.IdGlobal];
                            deadband = pin.Deadband;
                        }
                        // Each deadband is a 4-byte float, matching item size 4.
                        w.Write((float)deadband);
                    }
                }
                w.Write(_archiveByTimePeriod);
                Int16 countParams;
                // A reserved count of 0 with separate archive config reserves one slot per global
                // pin of the config.
                if ((_reservedArchiveParamsCount == 0) && (_instance.StoreArchiveConfig == true))
                {
                    countParams = (Int16)_config.GlobalPins.Count;
                }
                else
                {
                    countParams = _reservedArchiveParamsCount;
                }
                w.Write(countParams);
            }
        }
    }
}
