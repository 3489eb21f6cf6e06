using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;

namespace SerialStreamReader
{
    /// <summary>
    /// Последовательный порт как поток: открытие по имени устройства ("\\.\COM1"), скорость и
    /// формат кадра, таймауты в духе COMMTIMEOUTS, чтение до заполнения буфера или до таймаута,
    /// запись, очистка буферов и асинхронное чтение (BeginRead/EndRead/CancelRead).
    /// </summary>
    public class SerialStream : Stream
    {
        public enum FlowControl { NONE, XONXOFF, RTSCTS }
        public enum Parity { NONE, ODD, EVEN, MARK, SPACE }
        public enum StopBits { STOP_1, STOP_1_5, STOP_2 }

        private SerialPort _port;
        private int _readTimeout = -1;
        private volatile bool _cancelRead;

        public bool Closed
        {
            get { return _port == null || !_port.IsOpen; }
        }

        public void Open(string portName)
        {
            const string devicePrefix = "\\\\.\\";
            if (portName.StartsWith(devicePrefix))
                portName = portName.Substring(devicePrefix.Length);
            _port = new SerialPort(portName);
            _port.Open();
        }

        public void SetPortSettings(uint baudRate, FlowControl flowControl, Parity parity, byte dataBits, StopBits stopBits)
        {
            _port.BaudRate = (int)baudRate;
            _port.Handshake = flowControl == FlowControl.XONXOFF ? Handshake.XOnXOff
                : flowControl == FlowControl.RTSCTS ? Handshake.RequestToSend : Handshake.None;
            _port.Parity = (System.IO.Ports.Parity)parity;
            _port.DataBits = dataBits;
            _port.StopBits = stopBits == StopBits.STOP_1 ? System.IO.Ports.StopBits.One
                : stopBits == StopBits.STOP_1_5 ? System.IO.Ports.StopBits.OnePointFive : System.IO.Ports.StopBits.Two;
        }

        /// <summary>
        /// Таймауты в мс: чтение ждёт весь буфер не дольше readTotalConstant, запись - writeTotalConstant.
        /// </summary>
        public void SetTimeouts(int readInterval, int readTotalMultiplier, int readTotalConstant, int writeTotalMultiplier, int writeTotalConstant)
        {
            _readTimeout = readTotalConstant;
            _port.WriteTimeout = writeTotalConstant > 0 ? writeTotalConstant : SerialPort.InfiniteTimeout;
        }

        public int Read(byte[] buffer)
        {
            return Read(buffer, 0, buffer.Length);
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            _cancelRead = false;
            int read = 0;
            var timer = Stopwatch.StartNew();
            while (read < count && !_cancelRead)
            {
                int left = _readTimeout < 0 ? SerialPort.InfiniteTimeout : _readTimeout - (int)timer.ElapsedMilliseconds;
                if (_readTimeout >= 0 && left <= 0)
                    break;
                _port.ReadTimeout = left;
                try
                {
                    read += _port.Read(buffer, offset + read, count - read);
                }
                catch (TimeoutException)
                {
                    break;
                }
            }
            return read;
        }

        public void Write(byte[] buffer)
        {
            Write(buffer, 0, buffer.Length);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            _port.Write(buffer, offset, count);
        }

        /// <summary>
        /// Сбрасывает входной и выходной буферы порта.
        /// </summary>
        public void Purge()
        {
            _port.DiscardInBuffer();
            _port.DiscardOutBuffer();
        }

        public void CancelRead()
        {
            _cancelRead = true;
        }

        public override void Close()
        {
            if (_port != null)
                _port.Close();
            base.Close();
        }

        public override bool CanRead { get { return !Closed; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return !Closed; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
