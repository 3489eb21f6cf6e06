/*
 * An abstract base that writes archive events and acknowledgements to a database through subclass
 * hooks. Append and AckEvents may be called from any thread; they push records into a bounded
 * queue under a lock and drop the oldest records on overflow. The writer's own cycle, made by
 * CreateCycle, runs Update, which drains the queue one record at a time and closes the connection
 * after each pass. Connection state events switch the cycle period between 100 ms and 10 minutes.
 * Init must run before records are appended, because it sets the queue limit and the statistics.
 * CreateCycle sets the cycle that the connection handler adjusts.
 */
using System;
using System.Collections.Generic;

using AlvaVio.Library;
using SelbeLia.Archive.Events.Statistics;
using SelbeLia.Common.Events;
using SelbeLia.Config;
using SelbeLia.Cycles;
using SelbeLia.Hlp;
using SelbeLia.Hlp.Events;
using SelbeLia.Interfaces;

namespace SelbeLia.Archive.Events
{
    //--------------------------------------------------------------------------
    // Ведет запись сообщений в БД.
    // Цикл исполнения выполняется в Update.
    //--------------------------------------------------------------------------
    public abstract class EventWriterBase: IWorker, IWorkerWithControl
    {
        /// <summary>
        /// Carries one acknowledgement to AckEvent; it is built from an ack record taken off the
        /// queue.
        /// </summary>
        public class EventToAck
        {
            public readonly EventID EventID;
            public readonly string Comment;
            public readonly int ActorID;
            public readonly int ActorCompID;
            public DateTime AckTime;

            public EventToAck(EventID eventId, string comment, int actorId, int actorCompID, DateTime ackTime)
            {
                EventID = eventId;
                Comment = comment;
                ActorID = actorId;
                ActorCompID = actorCompID;
                AckTime = ackTime;
            }
        } 
        
        //----------------------------------------------------------------------
        protected Queue<EventData> _dataToWrite = new Queue<EventData>();

        private string _cycleIDAndDescription;

        private DBProviderBase _provider;

        private int _maxEventsInQueue;
        /// <summary>
        /// Set by CanClose; once it is set, Append and AckEvents throw, but records requeued after
        /// a write error are still accepted.
        /// </summary>
        private bool _startClosing;
        private bool _ackObjChecked;
        private bool _writingObjChecked;

        private WritingStatistics _statistic;
        /// <summary>
        /// Each Edge gets the current state through SetNewValue, and tracing or alarms happen only
        /// when its LeadingEdge is set.
        /// </summary>
        private readonly Edge _writingOverflow = new Edge();
        private readonly Edge _ackOverflow = new Edge();
        private readonly Edge _onWritingError = new Edge();
        private readonly Edge _onAckError = new Edge();
        
        private RTCycle _rtCycle;

        //----------------------------------------------------------------------
        protected EventWriterBase() { }

        protected abstract void OpenConnection();
        protected abstract void CloseConnection();
        protected abstract bool ConnectionOpened { get; }
        protected abstract void CheckAckObj();
        protected abstract void CheckWritingObj();

        protected abstract void WriteEvent(EventData eventData);

        //----------------------------------------------------------------------
        protected virtual void Init(DBProviderBase provider)
        {
            _provider = provider;
            // The queue limit is read from the provider settings once, here.
            _maxEventsInQueue = _provider.Settings.MaxEventsInQueue;
            _cycleIDAndDescription = string.Format("Сообщения (запись): {0} ({1})", _provider.ConnectorName, _provider.ProjectName);
            _statistic = new WritingStatistics(this);

            _provider.Connector.Driver.OnConnectionStateChanged += Driver_OnConnectionStateChanged;
        }
        public static readonly TimeSpan CyclePeriodDisconnected = TimeSpan.FromMinutes(10);

        public static readonly TimeSpan CyclePeriod = TimeSpan.FromMilliseconds(100);

        /// <summary>
        /// Runs on the driver's notification, using the cycle set by CreateCycle.
        /// </summary>
        void Driver_OnConnectionStateChanged(bool connected)
        {
            if (connected)
                _rtCycle.Period = CyclePeriod;
            else
                _rtCycle.Period = CyclePeriodDisconnected;
        }

        /// <summary>
        /// Does nothing here; a subclass overrides it to store acknowledgements.
        /// </summary>
        protected virtual void AckEvent(EventToAck ack)
        {

        }

        //----------------------------------------------------------------------
        public void Append(EventData eventData)
        {
            AppendInternal(eventData, true);
            
            // Counted only after the record has been queued, since AppendInternal throws once
            // closing has started.
            _statistic.AddWriteCounter.Tick();
        }

        private void AppendInternal(EventData eventData, bool checkForClosing)
        {
            lock (_dataToWrite)
            {
                if (_startClosing && checkForClosing)
                    throw new Exception(string.Format("Start closing!!! ({0})", _cycleIDAndDescription));//чтобы не писать на закрывающуюся базу
                //удаление лишних
                bool overflow = false;
                // Oldest records are dropped until there is room for one more. With a limit of
                // 1000 and 1000 queued, one is dropped and the queue ends back at 1000. With a
                // limit of 0, the queue holds only the newest record.
                while (_dataToWrite.Count > MaxEventsInQueue - 1)
                {
                    overflow = true;
                    _dataToWrite.Dequeue();
                    _statistic.WriteQueueLossCounter.Tick();
                }
                _writingOverflow.SetNewValue(overflow);
                _dataToWrite.Enqueue(eventData);
                if (_writingOverflow.LeadingEdge)
                    TimedTrace.WriteTimedWithStack("EventWriterBase.Append overflow {0} ({1})",  _dataToWrite.Count, _cycleIDAndDescription);
            }
        }
        
        /// <summary>
        /// Ставит квитирование сообщений в очередь записи: запись без источника и объекта, но с
        /// временем квитирования.
        /// </summary>
        public void AckEvents(EventID[] eventIDs, string comment)
        {
            // Every acknowledgement in the call shares one time. If closing starts partway
            // through, the records queued before the throw stay in the queue.
            DateTime ackTime = DateTime.UtcNow;
            foreach (EventID eventID in eventIDs)
            {
                EventData ack = EventData.From(eventID);
                ack.Comment = comment;
                ack.AckTime = ackTime;
                AppendInternal(ack, true);
                _statistic.AddAckCounter.Tick();
            }
        }

        //----------------------------------------------------------------------
        public RTCycle CreateCycle()
        {
            // The cycle is stored so that connection changes can adjust its period.
            _rtCycle = new RTCycle(CyclePeriod, TimeSpan.Zero, CycleID);
            _rtCycle.AddWorker(this);
            return _rtCycle;
        }
        public string CycleID
        {
            get { return _cycleIDAndDescription; }
        }

        public WritingStatistics Statistic
        {
            get { return _statistic; }
        }

        public int MaxEventsInQueue
        {
            get { return _maxEventsInQueue; }
        }

        public int DataToWriteCount
        {
            get
            {
                lock (_dataToWrite)
                {
                    return _dataToWrite.Count;
                }
            }
        }
        //----------------------------------------------------------------------
        public bool Update()
        {
            // Does nothing until the provider's runtime init has succeeded. CloseConnection runs
            // after every pass, even when the queue was empty.
            if (!_provider.InitRuntimeByRequestIfNeed())
                return false;

            try
            {
                if (WriteEventsIfNeed())
                    return true;

                return false;
            }
            finally
            {
                CloseConnection();
            }
        }

        private bool WriteEventsIfNeed()
        {
            // With an empty queue no connection is opened.
            EventData data = ReadCurrentData();
            if (data == null)
                return false;//в базу писать нечего
            if (!ConnectionOpened)
                OpenConnection();

            if (!_writingObjChecked)
            {
                // The flag is set before the checks run, so they run at most once per writer, even
                // if they throw.
                _writingObjChecked = true;
                CheckWritingObj();
                CheckAckObj();
            }

            // Drains until the queue is empty, including records appended while the loop runs.
            while (data != null)
            {
                try
                {
                    // Records with no source and no object but with an AckTime are treated as
                    // acknowledgements; all others are written as events.
                    if (data.SourceID == 0 && data.ObjectID == 0 && data.AckTime != null)
                    {
                        _statistic.AckCounter.OnBegin();
                        AckEvent(new EventToAck(data.EventID, data.Comment, data.ActorID, data.ActorCompID, (DateTime)data.AckTime));
                    }
                    else
                    {
                        _statistic.WriteCounter.OnBegin();
                        WriteEvent(data);
                    }
                    _onWritingError.SetNewValue(false);
                }
                catch (Exception e)
                {
                    _onWritingError.SetNewValue(true);
                    if (_onWritingError.LeadingEdge)
                    {
                        _provider.AlarmManager.OnSystemCondition(ESysConditions.scDBConnectorEventError, _provider.ConnectorID, string.Format("({0}) Архивирование сообщений - запись изменений в базу: {1}", _provider.ConnectorName, e.Message), EventStatus.SimpleEvent);
                        TimedTrace.WriteException(false, e);
                    }

                    // If the connection is down, the record goes back to the tail of the queue and
                    // the exception leaves Update. If the connection is up, the record is dropped
                    // and the loop goes on.
                    if (!ConnectionOpened)
                    {
                        AppendInternal(data, false);//запихиваем данные обратно в очередь
                        throw;//пусть цикл подождет
                    }
                    //иначе будем просто пытаться записать дальше
                }
                finally
                {
                     _statistic.WriteCounter.OnEnd(1);
                }                

                data = ReadCurrentData();
            }
            return true;
        }

        private EventData ReadCurrentData()
        {
            lock (_dataToWrite)
            {
                if (_dataToWrite.Count > 0)
                    return _dataToWrite.Dequeue();
                return null;
            }
        }

        //----------------------------------------------------------------------
        //Проверить, можно ли завершать работу компонента
        public bool CanClose()
        {
            // Reports true only when the queue is empty, and in that case it starts closing.
            lock (_dataToWrite)
            {
                lock (_dataToWrite)
                {
                    bool canClose = _dataToWrite.Count == 0;
                    if (canClose)
                        _startClosing = true;
                    return canClose;
                }
            }
        }
        public override string ToString()
        {
            return "выполнение";
        }
    }
}
