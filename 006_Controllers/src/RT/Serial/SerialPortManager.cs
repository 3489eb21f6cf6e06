/*
 * Holds one physical serial port and its current owner, and decides which connection manager may
 * take it next. Waiting managers' priorities rise each time they ask, and the highest one wins.
 * The port is reconfigured only when the requested baud rate or timeout differs from what was last
 * applied.
 */
using System;
using System.Collections.Generic;
using AlvaVio.Library;
using SerialStreamReader;

namespace Controllers.RT.Serial
{
    internal class SerialPortManager
    {
        private readonly string _port;
        private readonly SerialStream _serialPort;

        /// <summary>
        /// Volatile, so readers that take no lock, such as SerialPortsManager.IsConnected and
        /// GetPort, see the latest owner.
        /// </summary>
        public volatile ConnectionManager Owner;

        private BaudRate _baudRate;
        private int _timeOut;
        /// <summary>
        /// Waiting priority per manager; the winner's entry is reset to 0.
        /// </summary>
        private readonly Dictionary<ConnectionManager, double> _priorities = new Dictionary<ConnectionManager, double>();
        private readonly Random r = new Random();

        public SerialPortManager(string port)
        {
            _port = port;
            _serialPort = new SerialStream();

        }

        public void Close()
        {
            try
            {
                if (!_serialPort.Closed)
                    _serialPort.Close();
            }
            catch (Exception ex)
            {
                TimedTrace.WriteException(ex);
            }

        }

        public SerialStream Open(BaudRate baudRate, int timeOut, ConnectionManager manager)
        {
            try
            {
                
                if (_serialPort.Closed)
                {
                    _serialPort.Open("\\\\.\\" + _port);
                    // Sentinel values after reopening make any nonzero baud rate and any
                    // nonnegative timeout be applied again.
                    _timeOut = -1; 
                    _baudRate = 0; 
                }

                if (_baudRate != baudRate)
                {
                    // Every rate is applied with 8 data bits, no parity, one stop bit and no flow
                    // control.
                    _serialPort.SetPortSettings((UInt32)baudRate, SerialStream.FlowControl.NONE, SerialStream.Parity.NONE, 8, SerialStream.StopBits.STOP_1);
                    _baudRate = baudRate;
                }

                if (_timeOut != timeOut)
                {
                    _serialPort.SetTimeouts(0, 0, timeOut, 0, timeOut);
                    _timeOut = timeOut;
                }
                                                
                return _serialPort;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException(string.Format(
                    "Не удается открыть порт {0} для {1}"
                    , _port, manager), e);
            }
        }

        public bool Connect(ConnectionManager manager, int priority, out string reason)
        {
            double d;
            // The caller's effective priority is the higher of its stored and requested values.
            if (!_priorities.TryGetValue(manager, out d) || d < priority)
            {
                d = priority;
            }

            foreach (var pair in _priorities)
            {
                // Another manager with a higher priority wins, but its priority drops by 0.01 each
                // time, so the caller eventually gets its turn. Example: A at 5.0 against a caller
                // at 4 is lowered to 4.99.
                if (pair.Key != manager && pair.Value > d)
                {
                    _priorities[pair.Key] -= 0.01; // Понизить приоритет
                    reason = "" + pair.Key + " has priority " + pair.Value;
                    return false;
                }
            }

            // Reopens with the last applied settings; GetPort later applies the caller's own rate
            // and timeout.
            Open(_baudRate, _timeOut, manager);

            _priorities[manager] = 0;
            Owner = manager;
            reason = "";
            return true;
        }

        public void SetPriority(ConnectionManager manager, int priority)
        {
            double p;
            if (!_priorities.TryGetValue(manager, out p))
            {
                p = priority;
            }
            else
            {
                // A repeated request climbs by a random step below 0.1 unless the new priority is
                // higher. Example: a stored 3.05 with a request of 2 becomes a value between 3.05
                // and 3.15.
                p = Math.Max(priority, p + 0.1 * r.NextDouble());
            }
            _priorities[manager] = p;
        }
    }
}
