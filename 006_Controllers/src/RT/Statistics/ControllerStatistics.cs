/*
 * Holds all per-controller statistics for one driver: ten CommandsStatistics buckets, one per
 * command kind, plus full-scan and priority-scan period figures. Finished commands arrive through
 * AddCommandStatistics, which sorts them into a bucket by runtime type. On construction the object
 * registers itself with the runtime statistic service, which reads StatisticInfo, StatisticName
 * and WritingTimeout through IStatisticHolder. Attributes give each property a display name and
 * category, and Browsable(false) hides the service-only members from property grids.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLia.RT;
using SelbeLia.RT.Statistic;
using Controllers.RT.Archive;
using Controllers.RT.Commands;
using Controllers.RT.Debuging;

namespace Controllers.RT.Statistics
{
    [TypeConverter(typeof(PropDispNameTypeConverter))]
    public class ControllerStatistics : IStatisticHolder
    {
        /// <summary>
        /// Not readonly and created in the constructor, because it needs the driver to count pins.
        /// The FullScanPeriod setter can replace it.
        /// </summary>
        private FullScanPeriodStatistics _fullScanPeriod;

        private readonly CommandsStatistics _readCommandsStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _writeCommandsStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _checkConnectionStateCommandsStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _loadConfigCommandsStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _loadExecCommandsStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _debugCommandsStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _writeRedundantStateStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _timeSync = new CommandsStatistics();
        private readonly CommandsStatistics _archiveReadCommandsStatistics = new CommandsStatistics();
        private readonly CommandsStatistics _moduleFaultReadCommandsStaitstics = new CommandsStatistics();

        /// <summary>
        /// Created inline, unlike the full-scan figures, since it needs no driver.
        /// </summary>
        private PeriodStatistics _priorityScanPeriod = new PeriodStatistics();

        private readonly ControllerDriver _driver;

        public ControllerStatistics(ControllerDriver driver)
        {
            _driver = driver;
            // The period object keeps this same driver reference and reads the driver's global
            // group each time its counts are requested.
            _fullScanPeriod = new FullScanPeriodStatistics(_driver);

            // регистрируем объект в сервисе статистики
            if (RTManager.HasInstance)
            {
                // Registration happens only when an RTManager instance exists and the service's
                // CycleRegisterd flag is false. Otherwise the object is built but not registered.
                var service = RTManager.Instance.GetService<IStatisticService>();
                if (!service.CycleRegisterd)
                    service.RegisterStatisticHolder(this);
            }
        }

        #region Properties

        [DisplayName("Чтение")]
        [Category("Команды")]
        public CommandsStatistics ReadDataCommandsStatistics => _readCommandsStatistics;

        [DisplayName("Запись")]
        [Category("Команды")]
        public CommandsStatistics WriteCommandsStatistics => _writeCommandsStatistics;

        [DisplayName("Проверка состояния")]
        [Category("Команды")]
        public CommandsStatistics CheckConnectionStateCommandsStatistics => _checkConnectionStateCommandsStatistics;

        [DisplayName("Загрузка конфигурации")]
        [Category("Команды")]
        public CommandsStatistics LoadConfigCommandsStatistics => _loadConfigCommandsStatistics;

        [DisplayName("Загрузка исполнительной системы")]
        [Category("Команды")]
        public CommandsStatistics LoadExecCommandsStatistics => _loadExecCommandsStatistics;

        [DisplayName("Отладка исполнительной системы")]
        [Category("Команды")]
        public CommandsStatistics DebugCommandsStatistics => _debugCommandsStatistics;

        [DisplayName("Установка состояния резервирования")]
        [Category("Команды")]
        public CommandsStatistics WriteRedundantStateCommandStatistics => _writeRedundantStateStatistics;

        [DisplayName("Синхронизация времени")]
        [Category("Команды")]
        public CommandsStatistics TimeSyncCommand => _timeSync;

        [DisplayName("Чтение архива")]
        [Category("Команды")]
        public CommandsStatistics ArchiveReadCommandsStatistics => _archiveReadCommandsStatistics;

        [DisplayName("Отказ модулей")]
        [Category("Команды")]
        public CommandsStatistics ModuleFaultReadCommandsStaitstics => _moduleFaultReadCommandsStaitstics;

        [DisplayName("Опрос значений")]
        [Category("Периоды")]
        public FullScanPeriodStatistics FullScanPeriod
        {
            get { return _fullScanPeriod; }
            // The setter lets the owner swap in another instance, and StatisticInfo and the grid
            // then read the current one.
            set { _fullScanPeriod = value; }
        }

        [DisplayName("Опрос приоритетных значений")]
        [Category("Периоды")]
        public PeriodStatistics PriorityScanPeriod
        {
            get { return _priorityScanPeriod; }
            set { _priorityScanPeriod = value; }
        }

        /// <summary>  Расхождение времени с контроллером
        /// </summary>
        [DisplayName("Расхождение времени архивов")]
        [Category("Состояние")]
        public TimeSpan TimeDifference => _driver.CacheAndFlags.TimeDifference;

        /// <summary>  Расхождение времени с контроллером
        /// </summary>
        [DisplayName("Расхождение системного времени")]
        [Category("Состояние")]
        public TimeSpan SysTimeDifference => _driver.CacheAndFlags.SysTimeDifference;

        #endregion Properties

        #region IStatisticHolder

        /// <summary>
        /// Returns a fixed 30 minutes on every read.
        /// </summary>
        [Browsable(false)]
        public TimeSpan WritingTimeout => TimeSpan.FromMinutes(30);

        [Browsable(false)]
        public string StatisticName => _driver.FullName;

        [Browsable(false)]
        public object StatisticInfo
        {
            get
            {
                // Builds a new snapshot on each read, copying the values at that moment.
                // FullScanPeriod.NumberOfItems is recounted over the driver's pins, and the two
                // command averages arrive already rounded to two decimals.
                return new ControllerStatisticInfo
                (
                    _driver.ProxyFB.RtCycle.Statistic.Average,
                    FullScanPeriod.AveTimeOfRequest,
                    FullScanPeriod.WorkDuration,
                    FullScanPeriod.CommandsNum,
                    FullScanPeriod.NumberOfItems,
                    PriorityScanPeriod.AveTimeOfRequest,
                    PriorityScanPeriod.WorkDuration,
                    PriorityScanPeriod.CommandsNum,
                    PriorityScanPeriod.NumberOfItems,
                    ReadDataCommandsStatistics.AveTimeOfRequest,
                    ArchiveReadCommandsStatistics.AveTimeOfRequest
                );
            }
        }

        public bool ExpandProperties => false;

        #endregion IStatisticHolder

        /// <summary> Добавляет команду в статистику
        /// </summary>
        /// <param name="command">объект содержащий входные данные </param>
        public void AddCommandStatistics(ControllerCommand command)
        {
            // The first matching type wins, so a command type derived from one tested earlier is
            // counted in the earlier bucket. For instance, UPDSetConnectionCommand derives from
            // CheckConnectionCommand and lands in the connection-state bucket. A command of none
            // of these types is dropped without error.
            if (command is ReadDataCommand)
            {
                // Each branch hands over the command's CommandStatistics object.
                // CommandsStatistics reads its Succeed and Duration but keeps no reference to it.
                _readCommandsStatistics.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is WriteGroupCommand)
            {
                _writeCommandsStatistics.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is CheckConnectionCommand)
            {
                _checkConnectionStateCommandsStatistics.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is LoadExecFileCommand)
            {
                _loadExecCommandsStatistics.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is LoadConfigCommand)
            {
                _loadConfigCommandsStatistics.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is DebugerCommand)
            {
                _debugCommandsStatistics.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is WriteRedundantStateCommand)
            {
                _writeRedundantStateStatistics.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is TimeSyncCommand)
            {
                _timeSync.AddCommandStatistics(command.CommandStatistics);
            }
            else if (command is ReadArchiveCommand)
            {
                _archiveReadCommandsStatistics.AddCommandStatistics(command.CommandStatistics);
            }
        }
    }
}
