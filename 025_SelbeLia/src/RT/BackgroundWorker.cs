using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using AlvaVio.Library;
using SelbeLia.Common.Logging;
using SelbeLia.Logging;
using Exception = System.Exception;

namespace SelbeLia.RT
{
    /// <summary>Фоновый воркер базового функционала</summary>
    public abstract class BackgroundWorker : ILogger // Любой объект типа BackgroundWorker логируем каждую свою появляющуюся подсостояние (вызовом SetNewSubState)
    {
        /// <summary>
        /// Lifecycle runs Inited, Starting, Working, Stoping, Done. Working is true for every state
        /// except Inited and Done.
        /// </summary>
        public enum State
        {
            [MyDisplayName("Инициализирован")]
            Inited,
            [MyDisplayName("Запускается")]
            Starting,
            [MyDisplayName("Работает")]
            Working,
            [MyDisplayName("Завершается")]
            Stoping,
            [MyDisplayName("Завершен")]
            Done,
        }

        public delegate void SubStateHandler(string message);
        
        /// <summary>Обработчик события, возникающий при обновлении подсостояния работы воркера</summary>
        public event SubStateHandler SubStateUpdated;

        /// <summary>Обработчик события, возникающий при любом обновлении состояния воркера</summary>
        public event Action UpdateEvent;

        /// <summary>Описание (название) воркера</summary>
        protected string _description;

        /// <summary>Логгер для записи смены состояний воркера</summary>
        protected LoggerHlp _logger;

        /// <summary>Поток, в котором исполняется воркер</summary>
        private Thread _thread;

        /// <summary>Приоритет выполнения потока воркера</summary>
        protected ThreadPriority _priority = ThreadPriority.Normal;

        /// <summary>Результат работы воркера</summary>
        private object _result;

        /// <summary>Текущий прогресс выполнения, в процентах</summary>
        private volatile int _progress;

        /// <summary>Был ли завершен с ошибкой</summary>
        private bool _hasError;

        /// <summary>Текст ошибки</summary>
        private String _errorMessage = string.Empty;

        /// <summary>Ошибка, повлекшая за собой аварийное завершение выполнения</summary>
        private Exception _error;

        /// <summary>Текущее состояние воркера</summary>
        private State _state;

        /// <summary>Текст журнала событий, связанных с работой воркера</summary>
        private volatile string _workingLog;

        /// <summary>Объект для анализа фронта переключения состояния Working</summary>
        private readonly Edge _workingEdge = new Edge();

        /// <summary>Синхронизирует переход в состояния Stoping и Done</summary>
        private readonly object _stateLock = new object();


        /// <summary>Внутренний прогресс выполнения. Используется при обработке одной операции в несколько потоков</summary>
        private double _progressInternal;

        /// <summary>Соответствует 1 пункту в общем прогрессе</summary>
        private double _onePercentProgress;
        

        /// <summary>Права на регистрацию в RTManager.Instance</summary>
        private readonly bool _registerInRtManager = true;

        /// <summary>Время, после которого может обновиться отображаемый прогресс</summary>
        DateTime _lastUpdate;

        /// <summary>Создает экземпляр фонового воркера, для которого смена состояний не логируется</summary>
        protected BackgroundWorker()
        {
            // This constructor creates no logger, so state changes go only to WorkingLog. The
            // worker still registers in RTManager, because _registerInRtManager keeps its default
            // of true.
            _description = GetType().FullName;
        }

        /// <summary>Создает экземпляр фонового воркера, для которого смена состояний логируется в лог-файл</summary>
        protected BackgroundWorker(string description)
            : this(description, true)
        {
        }

        /// <summary>Создает экземпляр фонового воркера, для которого смена состояний логируется в лог-файл</summary>
        protected BackgroundWorker(string description, bool registerInRtManager)
        {
            _description = description;
            _registerInRtManager = registerInRtManager;

               // The logger is created only by the named constructors. Every write to it is also
               // guarded against null.
               _logger = new LoggerHlp(_description,
                LogCategories.ARMRedundancy);
        }


        /// <summary>Выполняется ли сейчас работа воркера</summary>
        public bool Working
        {
            get
            {
                return !(_state == State.Inited || _state == State.Done);
            }
        }

        /// <summary>Действительно ли существует и жив внутренний поток? Один из показателей реального наличия потока работы воркера в процессе</summary>
        public bool ThreadAlive
        {
            get { return _thread != null && _thread.IsAlive; }
        }

        /// <summary>Признак, указывающий, что работа воркера была полностью завершена</summary>
        public bool Done
        {
            get { return _state == State.Done; }
        }

        /// <summary>Устанавливается в True на время наступления переднего (фронт) фронта переключения состояния Working</summary>
        public bool StartWorking
        {
            // The edges change only when Update is called. The observing thread must call Update
            // regularly, or a short run between two polls can be missed.
            get { return _workingEdge.LeadingEdge; }
        }

        /// <summary>Устанавливается в True на время наступления заднего (спад) фронта переключения состояния Working</summary>
        public bool StopWorking
        {
            get { return _workingEdge.FallingEdge; }
        }

        /// <summary>Результат работы</summary>
        public object Result
        {
            get { return _result; }
        }

        /// <summary>Завершен ли процесс с ошибкой</summary>
        public bool HasError
        {
            get { return _hasError; }
        }

        /// <summary>Последняя ошибка, или пустая строка, если ошибки не было</summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
        }

        /// <summary>Ошибка, из-за которой произошло аварийное завершение, или null, если ошибки не было</summary>
        public Exception Error
        {
            get { return _error; }
        }

        /// <summary>Имя или краткое описание фонового воркера</summary>
        public string Description
        {
            get { return _description; }
        }

        /// <summary>Нужно ли внутри воркера прекратить работу (воркер установил в True свойство Stop, таким образом, поток воркера сам должен проверить это и завершится)</summary>
        protected bool NeedToStop
        {
            // This is true only while Stoping. Once ThreadHandler sets Done, a pending stop
            // request is no longer visible.
            get { return _state == State.Stoping; }
        }

        /// <summary>Текущий прогресс в процентах</summary>
        public int Progress
        {
            get { return _progress; }
        }

        /// <summary>Текст журнала событий</summary>
        public string WorkingLog
        {
            get { return _workingLog; }
            set { _workingLog = value; }
        }

        /// <summary>Выполняет необходимые для воркера действия внутри потока с циклом обработки. Необходимо вызывать регулярно</summary>
        public void CheckForStop()
        {
            // The exception is caught by ThreadHandler, so a cooperative stop ends in Done with
            // HasError true and this message as ErrorMessage.
            if (NeedToStop)
            {
                throw new InvalidOperationException("Прервано пользователем");
            }
        }

        /// <summary>Обновляет значение Working для того, чтобы в главном потоке можно было поймать его передний и задний фронт для посылки сообщений начале и окончании работы воркера</summary>
        public void Update()
        {
            _workingEdge.SetNewValue(Working);
        }

        /// <summary>Обработчик выполнения работ воркера</summary>
        protected abstract object Work(object[] args);

        /// <summary>Запускает фоновый воркер на выполнение в отдельном потоке</summary>
        public void Start()
        {
            Start(null);
        }

        /// <summary>
        /// Setting Starting first also clears WorkingLog, because SetNewState resets the log on
        /// Starting. Working becomes true here, before any thread exists.
        /// </summary>
        public void Init()
        {
            SetNewState(State.Starting);
            _progress = 0;
            _progressInternal = 0;
            _result = null;
            _errorMessage = string.Empty;
            _hasError = false;
            _error = null;
        }

        /// <summary>Запускает фоновый воркер на выполнение в отдельном потоке</summary>
        /// <param name="args">Аргументы запуска</param>
        public void Start(params object[] args)
        {
            // Starting, Working and Stoping all count as running, so a second Start throws until
            // the previous run reaches Done.
            if (Working)
            {
                throw new Exception("Операция уже выполняется");
            }
            Init();
            _thread = new Thread(ThreadHandler);
            // Priority is assigned only when it differs from the default Normal.
            if(_priority != ThreadPriority.Normal ) _thread.Priority = _priority;
            // Registration happens before the thread starts, so the removal in ThreadHandler's
            // finally block cannot run before this add.
            if (_registerInRtManager)
            {
                RTManager.Instance.RTCycles.AddBackgroundWorker(this);
            }
            _thread.Start(args);
        }

        /// <summary>Запускает фоновый воркер на выполнение в текущем потоке (не в отдельном)</summary>
        public void StartSync(params object[] args)
        {
            // This blocks the caller until Work returns. It has no Working check and does not
            // create or register a thread.
            Init();
            ThreadHandler(args);
        }

        /// <summary>
        /// Hook called by Stop after OnStop, for subclasses that wait between cycles and need to
        /// wake up early.
        /// </summary>
        public virtual void SkipWaitingEndOfCycle()
        {
        }

        /// <summary>Сообяет внутреннему потоку, что работа должна быть прекращена</summary>
        public void Stop()
        {
            lock (_stateLock)
            {
                if (!Working)
                    return;
                // Stoping is set before OnStop runs, so NeedToStop is already true inside OnStop.
                SetNewState(State.Stoping);
            }
            try
            {
                OnStop();
            }
            catch (Exception x)
            {
                // An OnStop failure is only traced, so SkipWaitingEndOfCycle still runs.
                TimedTrace.WriteException(false, x);
            }
            SkipWaitingEndOfCycle();
        }

        /// <summary>Сообяет внутреннему потоку, что работа должна быть прекращена, и ожидает его реального заврешения. При этом если по истечении минуты поток не завершается, он принудительно убивается</summary>
        public void StopAndWait(int timeout = 60000)
        {
            Stop();
            // With no thread there is nothing to wait for. The default timeout is 60000 ms.
            // Terminate is virtual and may do nothing in a subclass.
            if (_thread != null && !_thread.Join(timeout))
            {
                Terminate();
            }

        }

        /// <summary>Принудительно убиваем выполняющийся поток. Для переопределения</summary>
        public virtual void Terminate()
        {
           TerminateInternal();
        }

        /// <summary>Принудительно убиваем выполняющийся поток. Вынесен в отдельную функцию, так как переопределяющие методы воркеров могут не обрабатывать завершение через Terminate, но нуждаться в запасном варианте</summary>
        protected void TerminateInternal()
        {
            // Aborting happens only while Working. Thread.Abort raises ThreadAbortException in the
            // worker thread; ThreadHandler's finally block still runs, so the state still reaches
            // Done.
            if (Working)
            {
                try
                {
                    if (_thread != null)
                    {
                        TimedTrace.WriteTimed("[Warning] Aborting backworker : " + this);
                        _thread.Abort();
                    }
                }
                catch (Exception x)
                {
                    TimedTrace.WriteException(false, x);
                }
            }
        }


        /// <summary>Устанавливает ошибку</summary>
        public void SetError(string error)
        {
            // This does not change the state. ThreadHandler's finally block later adds the message
            // to the log.
            _hasError = true;
            _errorMessage = error;
            _error = new Exception(error);
        }

        /// <summary>Обработчик сообщения об остановке работы. Переопределяется для выполнения каких-либо действий. При работе с ними сокетов и потоков их закрытие обязательно</summary>
        protected virtual void OnStop()
        {

        }

        /// <summary>Обработчик для потока воркера</summary>
        private void ThreadHandler(object args)
        {
            // The thread sets Working itself, so between Start and this line the state stays
            // Starting.
            SetNewState(State.Working);

            try
            {
                var maxProgress = GetMaxProgress((object[]) args);
                // Example: GetMaxProgress returns 500, so one percent equals 5 units and
                // ReportProgress(5) adds one point. The default of 100 makes one unit one percent.
                _onePercentProgress = maxProgress/100;

                // Start() passes null, so Work then receives null args.
                _result = Work((object[]) args);
            }
            catch (Exception x)
            {
                // This catches every failure, including the stop exception from CheckForStop and a
                // thread abort.
                _hasError = true;
                _error = x;
                _errorMessage = x.Message;

                TimedTrace.WriteException(false, x, Description);
            }
            finally
            {
                // Progress ends at 100 whether the run succeeded or failed.
                _progress = 100;
                
                if (_result != null)
                    SetNewSubState("Результат: " + _result);
                if (!string.IsNullOrEmpty(_errorMessage))
                    SetNewSubState("Ошибка: " + _errorMessage);

                // Done is set before unregistering, so the cycle manager never holds a worker that
                // has already been removed while still running.
                lock (_stateLock)
                    SetNewState(State.Done);

                var rtManager = RTManager.DirectInstance;
                // DirectInstance may be null, and then unregistration is skipped.
                if (_registerInRtManager)
                    rtManager?.RTCycles.RemoveBackgroundWorker(this);
            }
        }

        /// <summary>Выдает максимальное значение прогресса для внутреннего прогресса</summary>
        protected virtual double GetMaxProgress(object[] args)
        {
            // по умолчанию 1 итерация = 1 процент
            return 100;
        }

        /// <summary>Устанавливает новое состояние (для логирования)</summary>
        public void SetNewState(string subState)
        {
            SetNewSubState(subState);
        }

        protected void SetNewSubState(string subState)
        {
            var text = DateTime.Now.ToString("HH:mm:ss") + ": " + subState + Environment.NewLine;
            // Sub-states are appended after the state lines, with the caller's local time.
            _workingLog += text;

            if ( _logger != null && _logger.CachedEnabled)
                _logger.Trace("SetNewSubState",text);

            if (SubStateUpdated != null)
                SubStateUpdated(subState);

            OnUpdateEvent();
        }

        /// <summary>Устанавливает новое состояние (для логирования)</summary>
        private void SetNewState(State newState)
        {
            _state = newState;
            // Starting starts a fresh log, so each run's log begins with its own start line. Every
            // other state appends.
            var oldLog = _state == State.Starting ? string.Empty : _workingLog;
            var text = DateTime.Now.ToString("HH:mm:ss") + ": " + LocalizedEnumConverter.GetDisplayValue(_state) + Environment.NewLine;
            _workingLog = oldLog + text;

            if (_logger != null && _logger.CachedEnabled)
                _logger.Trace("SetNewState",text);

            OnUpdateEvent();
        }

        /// <summary>Позволяет увеличивать прогресс из потоков обработки</summary>
        public void ReportProgress(double progress)
        {
            // Units keep accumulating even when the display update below is skipped, so no
            // reported work is lost.
            _progressInternal += progress;

            // Example: with 2 units per percent and 37 units reported, 37/2 = 18.5, and Math.Round
            // gives 18 (round half to even).
            var newProgress = (int)Math.Round(_progressInternal/_onePercentProgress);
            
            // ограничиваем прогресс диапазоном 0..100
            newProgress = newProgress < 0 ? 0 : (newProgress > 100 ? 100 : newProgress);

            //Нефиг без пользы обновлять окна. Раз в 100 мс достаточно
            if (DateTime.UtcNow - _lastUpdate > TimeSpan.FromMilliseconds(100))
            {
                _lastUpdate = DateTime.UtcNow;
                _progress = newProgress;
                OnUpdateEvent();
            }
        }
        
        /// <summary>метод для вызова событий при обновлении состояния</summary>
        protected void OnUpdateEvent()
        {
            // Copying the delegate to a local keeps the null check and the call on the same
            // delegate if a handler unsubscribes on another thread.
            var handler = UpdateEvent;
            if (handler != null)
                handler();
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Messages sent through ILogger become timestamped entries in WorkingLog.
        /// </summary>
        void ILogger.Message(string message)
        {
            SetNewSubState(message);
        }
    }
}
