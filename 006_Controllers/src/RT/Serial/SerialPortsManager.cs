/*
 * Shared registry of serial ports by name, each backed by a SerialPortManager. Connection managers
 * register a port, then Connect, GetPort, Reset and Disconnect it. Connect, Disconnect and Reset
 * run under a lock on the port's manager. Disconnect, GetPort and Reset throw unless the caller is
 * the current owner. Dispose closes every registered port.
 */
using System;
using System.Collections.Generic;
using SelbeLia.Common.Logging;
using SelbeLia.Hlp;
using SerialStreamReader;

namespace Controllers.RT.Serial
{
    public class SerialPortsManager: IDisposable
    {
        private readonly IProjectHlp _project;
        private readonly LoggerHlp _logger;
        private readonly Dictionary<string, SerialPortManager> _ports = new Dictionary<string, SerialPortManager>();

        public SerialPortsManager(IProjectHlp project)
        {
            _project = project;
            _logger = new LoggerHlp("SerialPortsManager", LogCategories.Controllers | LogCategories.RT | LogCategories.Serials);
        }

        public void Register(string port, ConnectionManager manager)
        {
            // The first registration creates the port entry; later registrations of the same name
            // share it.
            if (!_ports.ContainsKey(port))
            {
                _ports[port] = new SerialPortManager(port);
                if (_logger.CachedEnabled)
                {
                    _logger.Trace("Register", "Registering port {0} for manager {1}", port, manager);
                }
            }
        }

        public bool Connect(string port, ConnectionManager manager, int priority, bool breakCurrentConnection)
        {
            // An unregistered port name makes the indexer throw KeyNotFoundException.
            SerialPortManager portManager = _ports[port];
            lock (portManager)
            {
                ConnectionManager owner = portManager.Owner;
                // While another manager owns the port, the caller's priority is raised for the
                // next round and, if requested, the owner is asked to disconnect. The call fails
                // either way.
                if (owner != null && owner != manager)
                {
                    portManager.SetPriority(manager, priority);

                    if (breakCurrentConnection)
                    {
                        owner.RequestDisconnect();
                    }
                    return false;
                }

                string reason;
                // When the port is free or already owned by the caller, priority arbitration
                // decides.
                bool result = portManager.Connect(manager, priority, out reason);
                if (_logger.CachedEnabled)
                {
                    _logger.Trace("Connect", "{0} (priority={1}) : Port {2} : {3} {4}",
                        manager, priority, port, result ? "succeeded" : "failed", reason);
                }
                return result;
            }
        }

        public void Disconnect(string port, ConnectionManager manager, bool closePort)
        {
            SerialPortManager portManager = _ports[port];
            lock (portManager)
            {
                // Only the owner may disconnect; anyone else gets an exception naming the owner.
                if (portManager.Owner == null || portManager.Owner != manager)
                {
                    throw new InvalidOperationException(manager + 
                        ": Порт "
                        + port +
                        " занят "
                        + portManager.Owner);
                }

                if (_logger.CachedEnabled)
                {
                    _logger.Trace("Disconnect", "{0} : Port {1} Close - {2}", manager, port, closePort);
                }

                // Ownership is cleared before the optional close, so the port can be won again
                // whether it stays open or not.
                portManager.Owner = null;

                if (closePort)
                {
                    portManager.Close();
                }
            }
        }

        public void Dispose()
        {
            foreach (var pair in _ports)
            {
                // Closes ports regardless of ownership; Close logs and swallows failures.
                pair.Value.Close();
            }
        }

        public bool IsConnected(string port, ConnectionManager manager)
        {
            var portManager = _ports[port];
            // Ownership is compared by reference without taking the lock.
            if (portManager.Owner == manager)
            {
                return true;
            }
            return false;
        }

        public SerialStream GetPort(string port, ConnectionManager manager, BaudRate rate, int timeOut)
        {
            var portManager = _ports[port];
            // Runs without the lock; it throws unless the caller owns the port, then opens or
            // reconfigures it.
            if (portManager.Owner != manager)
            {
                throw new InvalidOperationException(manager + 
                    ": Порт "
                    + port +
                    " занят "
                    + portManager.Owner);
            }
            return portManager.Open(rate, timeOut, manager);
        }

        public void Reset(string port, ConnectionManager manager)
        {
            var portManager = _ports[port];
            lock (portManager)
            {
                if (portManager.Owner == null || portManager.Owner != manager)
                {
                    throw new InvalidOperationException(manager + 
                        ": Порт "
                        + port +
                        " занят "
                        + portManager.Owner);
                }

                if (_logger.CachedEnabled)
                {
                    _logger.Trace("Reset", "{0} : Port {1}", manager, port);
                }

                // Closes the port but leaves the caller as owner; the next GetPort reopens it.
                portManager.Close();
            }
        }
    }
}
