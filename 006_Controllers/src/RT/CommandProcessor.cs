/*
 * Drives one ControllerCommand through repeated request and reply packets as a small state
 * machine: sending, receiving, completed. Each WorkUp call may finish the current packet, either
 * by reply or by timeout, and then send the next one. Port I/O is left to subclasses through
 * PortSendCommand, PortEndCommand, PortCancelCommand and IsRequestEnd. ReplyReceived lets a
 * subclass stop the duration timer and flag the driver's ProxyFB for update. When the command has
 * a MergedCommand, packets are built from that one. Once it reports done, the outer command's
 * WorkUpCommand decides whether more packets follow.
 */
using System;
using SelbeLia.Common;
using SelbeLia.Common.Logging;
using System.Threading;
using AlvaVio.Library.Interop;
using Controllers.RT.Commands;
using AlvaVio.Library;

namespace Controllers.RT
{
    public abstract class CommandProcessor : IDisposable
    {
        public enum CommandProcessorState
        {
            SendingPacket = 0,
            RecivingPacket = 1,
            CommandCompleted = 2
        }

        private ControllerCommand _command;
        protected DateTime _timeOfRequest;
        protected byte[] _reply;
        protected byte[] _request;
        private CommandProcessorState _processorState;
        private bool _needToSendPacket;
        private bool _firstPacket;
        protected ControllerDriver _driver;
        protected Exception _error;
        protected LoggerHlp _trafficLogger;

        public CommandProcessor(ControllerCommand command, ControllerDriver driver)
        {
            if (command == null) throw new ArgumentNullException("command");

            _command = command;
            _driver = driver;
            _needToSendPacket = true;
            _processorState = CommandProcessorState.SendingPacket;
            _firstPacket = true;
            // Needs a non-null driver, because its FullName names the traffic log.
            _trafficLogger = new LoggerHlp(_driver.FullName, LogCategories.Traffic);
        }

        /// <summary>
        /// Times a request from the moment a packet is sent until ReplyReceived stops it; the
        /// result is used only in the traffic log.
        /// </summary>
        private AlvaVio.Library.Interop.HighPerformanceTimer _lastRequestDuration = new HighPerformanceTimer(); 

        #region IControllerCommunication Members

        public DateTime TimeOfRequest
        {
            get { return this._timeOfRequest; }
        }

        public ControllerCommand Command
        {
            get { return _command; }
        }

        public ControllerCommand ActiveCommand
        {
            get
            {
                // Packets are built from the merged command when one is set, otherwise from the
                // command itself.
                if (_command != null && _command.MergedCommand != null) return _command.MergedCommand;
                return _command;
            }
        }

        public bool CommandDone
        {
            get
            {
                return State == CommandProcessorState.CommandCompleted;
            }
        }
        public CommandProcessorState State
        {
            get { return _processorState; }
        }
        #endregion

        public void WorkUp()
        {
            // Receiving is checked before sending, so one call can finish a packet and, if the
            // command needs another, send it at once.
            if (State == CommandProcessorState.RecivingPacket)
            {
                WorkUpPacketIfNeed();
            }
            if (State == CommandProcessorState.SendingPacket)
            {
                ActiveCommand.CommandState = CommandState.Executing;
                this.SendPacketIfNeed();
            }
        }

        public void StopRequest()
        {
            try
            {
                PortCancelCommand();
            }
            catch (Exception exp)
            {
                exp = new InvalidOperationException(_driver.FullName + ": Ошибка StopRequest - " +exp.Message, exp);
                TimedTrace.WriteException(false, exp);
            }
        }

        private void SendPacketIfNeed()
        {
            if (_needToSendPacket)
            {
                // After a packet error the next send waits more than TimeoutAfterPacketError ms.
                // With an error at t, calls up to t+100 ms are skipped and the packet goes out on
                // the first call after that.
                if (!_driver.LastPacketEndedWithError ||
                    _driver.LastPacketEndedWithError &&
                    DateTime.UtcNow - this._driver.TimeOfLastPacketError > TimeSpan.FromMilliseconds(Const.TimeoutAfterPacketError))
                {
                    this.SendPacket();
                }
            }
        }

        private void SendPacket()
        {
            // The first packet of a command initializes it; every later packet only refreshes it.
            if (_firstPacket)
            {
                _firstPacket = false;
                this.ActiveCommand.InitCommand();
            }
            else
            {
                this.ActiveCommand.RefreshCommand();
            }

            _request = this.ActiveCommand.RequestMessage;

            if (_trafficLogger.CachedEnabled) _trafficLogger.Trace("Request " + this.CurrentEndPoint, ConversionUtils.ByteArrayToString(_request));

            _timeOfRequest = DateTime.UtcNow;
            _lastRequestDuration.Start();

            ActiveCommand.AddToStatisticsRequest();

            // With IgnoreConnectionErrors set, a failing send is retried every 500 ms without
            // limit, blocking this call. Otherwise the error is kept in _error and the processor
            // still moves to receiving, where the error is handled once the timeout passes.
            while (true)
            {
                try
                {
                    PortSendCommand();
                }
                catch (Exception exp)
                {
                    if (_driver.IgnoreConnectionErrors)
                    {
                        Thread.Sleep(500);
                        if (_trafficLogger.CachedEnabled) _trafficLogger.Trace("SendPacket", "Startup retry");
                        continue;
                    }
                    exp = new InvalidOperationException(
                        string.Format("{0}: Ошибка посылки пакета ({1}) \n{2}",
                        _driver.FullName, exp.Message, ConversionUtils.ByteArrayToString(_request)), exp);
                    TimedTrace.WriteException(false, exp);
                    _error = exp;
                }
                break;
            }

            // Timestamp and timer are restarted after the send returns, so the reply timeout
            // counts from the end of sending, including any retries.
            _timeOfRequest = DateTime.UtcNow;
            _lastRequestDuration.Start();

            _command.AddToStatisticsRequest();
            _needToSendPacket = false;
            _processorState = CommandProcessorState.RecivingPacket;
        }

        private void WorkUpPacketIfNeed()
        {
            TimeSpan t = DateTime.UtcNow - _timeOfRequest;

            // The limit is the driver's ProcessingTimeMax in milliseconds as adjusted by the
            // active command's CorrectTimeout.
            bool timeOfRequestIsOver = t.TotalMilliseconds > this.ActiveCommand.CorrectTimeout(this._driver.ProcessingTimeMax.TotalMilliseconds);

            if (_error != null)
            {
                //если произошла ошибка, нужн дождаться timeout, чтобы заодно и закрыть вариант замедленного ответа - просто остановить полинг
                //т.к. он начнется через ReadingCycle
                //на ethernet и serial начинаем ждать
                if (timeOfRequestIsOver)
                {
                    // CancelRequest runs before _error is cleared because its traffic log reads
                    // _error to report the send failure.
                    CancelRequest();
                    _error = null;
                }
                return;
            }
            if (this.IsRequestEnd())
            {
                this.ProcessResult();
            }
            else
            {
                if (timeOfRequestIsOver)
                {
                    CancelRequest();
                }
            }
        }

        private void ProcessResult()
        {
            int actualReplyLength = 0;

            try
            {
                // The subclass returns the reply length; on failure _reply becomes an empty array
                // and the length is 0.
                actualReplyLength = this.PortEndCommand();
            }
            catch (Exception exp)
            {
                actualReplyLength = 0;
                _reply = new byte[0];

                // Failures while loading configuration or checking the connection are not traced;
                // the test looks at Command, not ActiveCommand.
                if (!(this.Command is Commands.LoadConfigCommand) && !(this.Command is Commands.CheckConnectionCommand))
                {
                    exp = new InvalidOperationException(_driver.FullName + " " + CurrentEndPoint + ": Некорректный ответ - " + exp.Message, exp);
                    TimedTrace.WriteException(false, exp);
                }
            }
            
            this.ActiveCommand.SetReply(_reply, actualReplyLength);

            if (_trafficLogger.CachedEnabled) _trafficLogger.Trace("Reply " + CurrentEndPoint, ConversionUtils.ByteArrayToString(_reply));

            this.ProcessCommandResult();
        }

        public void CancelRequest()
        {
            // Hands the command the existing reply buffer, or an empty one, with length 0. The
            // command then sees no reply data and decides in WorkUpCommand whether to resend.
            this.ActiveCommand.SetReply(_reply ?? new byte[0], 0);
            StopRequest();
            if (_trafficLogger.CachedEnabled) 
            {
                if (_error == null)
                {
                    _trafficLogger.Trace("Reply " + CurrentEndPoint, "No reply.");
                }
                else
                {
                    _trafficLogger.Trace("Reply " + CurrentEndPoint, "Error while sending: {0}", _error.Message);
                }
            }
            this.ProcessCommandResult();
        }

        private void ProcessCommandResult()
        {
            try
            {
                ControllerCommand activeCommand = this.ActiveCommand;
                // WorkUpCommand returns true when the command needs no more packets; false sends
                // the processor back to sending.
                _needToSendPacket = !activeCommand.WorkUpCommand();
                activeCommand.AddToStatisticsReplay();

                if (_needToSendPacket)
                {
                    //Есть еще пакеты в команде
                    _processorState = CommandProcessorState.SendingPacket;
                }
                else if (Command.MergedCommand != null)
                {
                    //есть команда под которую установили главную. если она не завершена надо шагать дальше
                    _needToSendPacket = !Command.WorkUpCommand();
                    Command.AddToStatisticsReplay();
                    if (_needToSendPacket)
                    {
                        _processorState = CommandProcessorState.SendingPacket;
                    }
                    else
                    {
                        _processorState = CommandProcessorState.CommandCompleted;
                        Command.CommandState = CommandState.Completed;
                    }

                }
                else
                {
                    _processorState = CommandProcessorState.CommandCompleted;
                    ActiveCommand.CommandState = CommandState.Completed;
                }
            }
            catch (Exception exp)
            {
                // Errors are traced and swallowed, so WorkUp callers never see them.
                exp = new InvalidOperationException(_driver.FullName + ": Ошибка обработки команды " + ActiveCommand + " - " + exp.Message, exp);
                TimedTrace.WriteException(false, exp);
            }
        }

        public virtual bool IsRequestEnd()
        {
            // The base version reports the end of a request only when sending failed; subclasses
            // can override it to detect a reply.
            if (_error != null) return true;
            return false;
        }

        #region IDisposable Members

        public virtual void Dispose()
        {
        }
        #endregion

        protected abstract void PortSendCommand();
        protected abstract int PortEndCommand();
        protected abstract void PortCancelCommand();

        protected virtual string CurrentEndPoint
        {
            // Appears in traffic log and error texts; empty by default.
            get { return string.Empty; }
        }

        protected void ReplyReceived()
        {
            try
            {
                _lastRequestDuration.Stop();

                if (_trafficLogger.CachedEnabled) 
                    _trafficLogger.Trace("ReplyReceived", "Duration={0}", _lastRequestDuration.Duration.TotalMilliseconds); 
                // Flags the driver's ProxyFB for update; any exception here is traced and not
                // rethrown.
                _driver.ProxyFB.NeededUpdate();
            }
            catch (Exception exp)
            {
                TimedTrace.WriteException(false, exp);
            }
        }

        public override string ToString()
        {
            if (Command == null) return "простой";
            string res = ActiveCommand.ToString();
            ControllerCommand mergedCommand = Command.MergedCommand;
            // Appends the merged command's text after " : " when one is set.
            if (mergedCommand != null) res += " : " + mergedCommand.ToString();
            return res;
        }
    }
}
