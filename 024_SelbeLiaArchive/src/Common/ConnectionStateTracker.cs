/*
 * Keeps a connection-error flag in an Edge and updates it under a lock. Each update returns the
 * Edge's leading and falling flags and records the UTC time of the update.
 */
using AlvaVio.Library;
using System;

namespace SelbeLia.Archive.Common
{
    public class ConnectionStateTracker
    {
        public static readonly TimeSpan TryConnectPeriod = TimeSpan.FromMinutes(5.0);

        private Edge _onConnectionError = new Edge();
        private object _edgeSynchObj = new object();
        private DateTime _lastUpdate = DateTime.MinValue;

        public DateTime LastUpdate => this._lastUpdate;

        public bool ConnectionError => this._onConnectionError.NewValue;

        public void SetError(bool error, out bool on, out bool off)
        {
            // The lock makes the set and both flag reads come from one update.
            lock (this._edgeSynchObj)
            {
                this._onConnectionError.SetNewValue(error);
                on = this._onConnectionError.LeadingEdge;
                off = this._onConnectionError.FallingEdge;
                this._lastUpdate = DateTime.UtcNow;
            }
        }
    }
}
