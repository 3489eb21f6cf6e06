using System;
using System.Runtime.InteropServices;
using AlvaVio.Library.Interop.WinAPI;

namespace AlvaVio.Library.Interop
{
    /// <summary>
    /// One subscription of a sink to a COM object's connection point (the outgoing interface of
    /// the given type): Attach advises, Disconnect unadvises.
    /// </summary>
    public class ConnectionPointCookie
    {
        private IConnectionPoint _connectionPoint;
        private int _cookie;

        public bool Connected
        {
            get { return _connectionPoint != null; }
        }

        public void Attach(object source, object sink, Type eventInterface)
        {
            var container = source as IConnectionPointContainer;
            if (container == null)
                throw new ArgumentException("The object has no connection points", "source");
            var guid = eventInterface.GUID;
            var connectionPoint = container.FindConnectionPoint(ref guid);
            int cookie = 0;
            int hr = connectionPoint.Advise(sink, ref cookie);
            if (hr < 0)
                Marshal.ThrowExceptionForHR(hr);
            _connectionPoint = connectionPoint;
            _cookie = cookie;
        }

        public void Disconnect()
        {
            if (_connectionPoint == null)
                return;
            _connectionPoint.Unadvise(_cookie);
            _connectionPoint = null;
            _cookie = 0;
        }
    }
}
