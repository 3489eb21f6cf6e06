/*
 * Runs one controller command over a serial port. PortSendCommand writes the request and starts an
 * asynchronous read of the reply, and IsRequestEnd is polled until that read completes.
 * PortEndCommand then collects the byte count, or PortCancelCommand abandons the read.
 * _asyncResult links these steps: it is null when no read is pending and is cleared by each ending
 * path. Each step checks that the connection manager still owns the port, since ownership can
 * change between steps.
 */
using System;
using System.Linq;
using Controllers.RT.Commands;
using AlvaVio.Library;
using SelbeLia.RT;
using SerialStreamReader;

namespace Controllers.RT.Serial
{
    public class SerialCommandProcessor : CommandProcessor
    {
        /// <summary>
        /// Serves both as the purge timeout in milliseconds and as the buffer length in bytes when
        /// the reply length is unknown.
        /// </summary>
        private const int PurgeTimeout = 1000;
        private readonly ConnectionManager _connectionManager;
        protected IAsyncResult _asyncResult;

        public SerialCommandProcessor(ControllerCommand command, ControllerDriver driver, ConnectionManager connectionManager):
            base(command, driver)

        {
            _connectionManager = connectionManager;
        }

        /// <summary>
        /// The port is fetched on each access through the connection manager, which applies the
        /// driver's current baud rate and protocol timeout and throws if this manager no longer
        /// owns the port.
        /// </summary>
        private SerialStream SerialPort
        {
            get
            {
                var driver = (SerialControllerDriver)_driver;
                return ((SerialConnectionManager)_connectionManager).GetPort(driver.BaudRate, driver.Protocol.TimeOut);
            }
        }

        public override bool IsRequestEnd()
        {
            if (base.IsRequestEnd())
            {
                return true;
            }

            // No pending read means there is nothing to wait for.
            if (_asyncResult == null)
            {
                return true;
            }

            // After losing the port, the pending read is dropped and reported as ended, because
            // accessing the port would throw.
            if (!_connectionManager.Connected)
            {
                TimedTrace.WriteTimedWithStack("{0} : SerialCommandProcessor.IsRequestEnd while disconnected", _driver.Name);
                _asyncResult = null;
                return true;
            }

            return _asyncResult.IsCompleted;
        }

        protected override void PortCancelCommand()
        {
            if (_asyncResult != null)
            {
                // Cancellation goes to the port only while it is still owned; the pending result
                // is cleared either way.
                if (!_connectionManager.Connected)
                {
                    TimedTrace.WriteTimedWithStack("{0} : SerialCommandProcessor.PortCancelCommand while disconnected", _driver.Name);
                }
                else
                {
                    SerialPort.CancelRead();
                }
                _asyncResult = null;
            }
        }

        protected override int PortEndCommand()
        {
            int readed = 0;

            // Returns 0 bytes when the port was lost before the read could be ended.
            if (!_connectionManager.Connected)
            {
                TimedTrace.WriteTimedWithStack("{0} : SerialCommandProcessor.PortEndCommand while disconnected", _driver.Name);
            }
            else
            {
                readed = SerialPort.EndRead(_asyncResult);
            }
            _asyncResult = null;
            return readed;
        }

        protected override void PortSendCommand()
        {
            if (!_connectionManager.Connected)
            {
                throw new InvalidOperationException(string.Format(
                    "{0} : SerialCommandProcessor.PortSendCommand while disconnected : {1}"
                    , _driver.Name, _request));
            }

            var serialPort = SerialPort;

            try
            {
                // After a failed state, any bytes still arriving are read with a temporary 1000 ms
                // timeout and logged as a late reply. The protocol timeout is then restored so the
                // next read uses it.
                if (!_driver.State.StateIsOK)
                {
                    // Очевидно произошла ошибка, сбросить входной буфер
                    var purgeReply = new Byte[PurgeTimeout];
                    serialPort.SetTimeouts(0, 0, PurgeTimeout, 0, PurgeTimeout);
                    int purgeReplyLength = serialPort.Read(purgeReply);

                    // вернуться к предыдущему значению таймаута
                    int proto_timeOut = ((SerialControllerDriver)_driver).Protocol.TimeOut;
                    serialPort.SetTimeouts(0, 0, proto_timeOut, 0, proto_timeOut);

                    if (purgeReplyLength > 0)
                    {
                        var maultext = string.Format(
                            "{0} : !Reply from old request : {1}"
                            , _driver.FullName, purgeReply.Take(purgeReplyLength).ToArray().ByteArrayToString());
                        if (_trafficLogger.CachedEnabled)
                        {
                            _trafficLogger.Trace("OldReply", maultext);
                        }

                        TimedTrace.WriteTimed(maultext);
                    }
                }

                // Вычистить входной буфер
                serialPort.Purge();

                // A zero ReplyMesAdjustedLength means the reply length is not known, so a
                // 1000-byte buffer is used.
                int replyLength = (ActiveCommand.ReplyMesAdjustedLength == 0) ? PurgeTimeout : ActiveCommand.ReplyMesAdjustedLength;
                _reply = new byte[replyLength];
                // The request is written only after the purge, so the read that follows collects
                // only bytes arriving after it.
                serialPort.Write(_request);
                _asyncResult = serialPort.BeginRead(_reply, 0, _reply.Length, OnReply, null);
            }
            catch (Exception)
            {
                // Any failure resets the connection, which closes the port through
                // SerialPortsManager.Reset, and the exception is still raised to the caller.
                _connectionManager.Reset();
                throw;
            }
        }

        /// <summary>
        /// Completion callback of the read. It only signals that a reply arrived; the byte count is
        /// taken later in PortEndCommand.
        /// </summary>
        protected void OnReply(IAsyncResult ar)
        {
            ReplyReceived();
        }
    }
}
