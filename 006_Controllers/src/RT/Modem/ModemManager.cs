/*
 * Shares a pool of modems among the connection managers of the controllers. Each modem and its
 * callback manager are created on first lookup from the settings given at construction and cached
 * by ID. Managers that want a link wait in a queue. A runtime cycle calls Update, which polls each
 * modem and hands each modem able to dial to the first queued manager that lists it and is not
 * already dialing. Stopping the cycle disposes the modems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelbeLia.Common.Events;
using SelbeLia.Cycles;
using SelbeLia.RT;
using Controllers.Modem;
using AlvaVio.Library;

namespace Controllers.RT.Modem
{
    public class ModemManager : IWorker, IDisposable
    {
        /// <summary>
        /// Period and pause of the runtime cycle that drives Update.
        /// </summary>
        private static readonly TimeSpan _cyclePeriod = TimeSpan.FromSeconds(1);
        private static readonly TimeSpan _cyclePause = TimeSpan.FromSeconds(1);
        private bool _disposed;
        /// <summary>
        /// Settings by modem ID; if an ID repeats, the last entry wins.
        /// </summary>
        private Dictionary<Guid, Controllers.Modem.ModemSettings> _settings = new Dictionary<Guid, Controllers.Modem.ModemSettings>();
        private Dictionary<Guid, Pair<RTModem, CallbackManager>> _modems = new Dictionary<Guid, Pair<RTModem,CallbackManager>>();
        /// <summary>
        /// Managers waiting for a link, in priority order; entries nearer the front are offered
        /// modems first.
        /// </summary>
        private LinkedList<ModemConnectionManager> _awaitingConnectionManagers = new LinkedList<ModemConnectionManager>();

        public ModemManager(Controllers.Modem.ModemsSettings settings)
        {
            foreach (Controllers.Modem.ModemSettings it in settings.Settings)
            {
                _settings[it.ID] = it;
            }
        }

        /// <summary>
        /// Registers this worker on a new runtime cycle and arranges for the modems to be disposed
        /// when that cycle stops.
        /// </summary>
        public void ToRuntime()
        {
            RTCycle cycle = RTManager.Instance.RTCycles.AddNewCycle(_cyclePeriod, _cyclePause, "Диспетчер модемов", "ModemManager");
            cycle.OnBeforeStop += new EventHandler(cycle_OnBeforeStop);
            cycle.AddWorker(this);
        }

        void cycle_OnBeforeStop(object sender, EventArgs e)
        {
            Dispose();
        }

        /// <summary>
        /// Returns null for an ID with no settings. Otherwise every call with that ID returns the
        /// same pair, so a modem listed by several connection managers is one shared object.
        /// </summary>
        public Pair<RTModem, CallbackManager> FindModemAndCallbackByID(Guid id)
        {
            if (!_modems.ContainsKey(id))
            {
                if (!_settings.ContainsKey(id))
                    return null;
                RTModem modem = new RTModem(_settings[id]);
                CallbackManager manager = new CallbackManager(modem);
                _modems[id] = new Pair<RTModem, CallbackManager>(modem, manager);
            }
            return _modems[id];
        }

        /// <summary>
        /// AddToQueue appends the manager and returns true, or returns false if it is already
        /// queued. OnNextOrder and BreakCurrentConnection move it to the front and return true. For
        /// BreakCurrentConnection, if none of its modems can dial now, the link on the first modem
        /// that allows breaking is broken to free it. Any other type returns false.
        /// </summary>
        public bool RequestForConnection(ModemConnectionManager manager, RequestConnectionType requestConnectionType)
        {
            lock (this)
            {
                if (requestConnectionType == RequestConnectionType.AddToQueue)
                {
                    if (!_awaitingConnectionManagers.Contains(manager))
                    {
                        _awaitingConnectionManagers.AddLast(manager);
                        return true;
                    }
                }
                else
                    if (requestConnectionType == RequestConnectionType.OnNextOrder || requestConnectionType == RequestConnectionType.BreakCurrentConnection)
                    {
                        _awaitingConnectionManagers.Remove(manager);
                        _awaitingConnectionManagers.AddFirst(manager);
                        if (requestConnectionType == RequestConnectionType.BreakCurrentConnection)
                        {
                            if (manager.DialingModems.Any(modem => modem.CanStartDialing))
                                return true;
                            RTModem breaker = manager.DialingModems.FirstOrDefault(modem => modem.CanBreakCurrentConnection);
                            
                            if (breaker != null) breaker.BreakCurrentConnection();
                        }
                        return true;
                    }
                return false;
            }
        }

        public void CancelRequestForConnection(ModemConnectionManager manager)
        {
            lock (this)
            {
                if (_awaitingConnectionManagers.Contains(manager))
                    _awaitingConnectionManagers.Remove(manager);
            }
        }

        /// <summary>
        /// Updates each modem, then checks it under its own lock, the same lock
        /// ModemCommandProcessor takes when starting a write. Returns true in every case.
        /// </summary>
        public bool Update()
        {
            foreach (var it in _modems.Values)
            {
                RTModem modem = it.First;
                modem.Update();
                lock (modem)
                {
                    if (modem.CanStartDialing)
                    {
                        ModemConnectionManager manager = GetNextConnectionManager(modem);
                        if (manager != null)
                            manager.StartDialing(modem);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Walks the queue from the front and skips managers that are already dialing, so none is
        /// given a second modem.
        /// </summary>
        private ModemConnectionManager GetNextConnectionManager(RTModem modem)
        {
            lock (this)
            {
                foreach (ModemConnectionManager manager in _awaitingConnectionManagers)
                    if (manager.DialingModems.Contains(modem) && !manager.Dialing)
                        return manager;
            }
            return null;
        }

        /// <summary>
        /// Runs only once; each callback manager is disposed before its modem.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            foreach (var it in _modems.Values)
            {
                it.Second.Dispose();
                it.First.Dispose();
            }
        }
    }
}
