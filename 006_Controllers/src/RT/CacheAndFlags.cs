/*
 * Holds connection state behind lock(this): a pending connection request, the connected flag and
 * two time differences. NeedToDisconnect is the only member read and written without the lock.
 */
using System;

namespace Controllers.RT
{
    public class CacheAndFlags
    {
        private bool _needToDisconnect;
        private bool _connected;
        private TimeSpan _timeDifference;
        private TimeSpan _sysTimeDifference;

        public void RequestConnection(RequestConnectionType requestConnectionType)
        {
            lock (this)
            {
                // Keeps only the highest request by enum order, so a lower request is ignored
                // until GetRequestConnection clears the pending one.
                if (_requestConnectionType < requestConnectionType) _requestConnectionType = requestConnectionType;
            }
        }

        private RequestConnectionType _requestConnectionType;
        internal RequestConnectionType GetRequestConnection()
        {
            lock (this)
            {
                RequestConnectionType result = _requestConnectionType;
                // Reading clears the request to None, so each pending request is handed out once.
                _requestConnectionType = RequestConnectionType.None;
                return result;
            }
        }

        public bool Connected
        {
            get { lock (this) return _connected; }
            set { lock (this) _connected = value; }
        }

        //разница словного времни ПЛК и ПК (ПЛК-ПК)
        public TimeSpan TimeDifference
        {
            get { lock (this) return _timeDifference; }
            set { lock (this) _timeDifference = value; }
        }

        //разница  системного времни ПЛК и ПК (ПЛК-ПК)
        public TimeSpan SysTimeDifference
        {
            get { lock (this) return _sysTimeDifference; }
            set { lock (this) _sysTimeDifference = value; }
        }
        
        
        public bool NeedToDisconnect
        {
            get { return _needToDisconnect; }
            set { _needToDisconnect = value; }
        }
    }
}
