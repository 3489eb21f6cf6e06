/*
 * Base for objects reached by reference through .NET Remoting, with a lifetime lease set from a
 * timeout given at construction. A zero timeout, which the parameterless constructor leaves, makes
 * InitializeLifetimeService return null, so the object's lease never expires. Dispose disconnects
 * the object from remoting.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;

namespace SelbeLia
{
    /// <summary>
    /// Помечает, что данный объект может быть доступен по удаленной коммутации.
    /// При создании объекта нужно указывать таймаут.
    /// </summary>
    [ComVisible(true)]
    public class RemoteObject : MarshalByRefObject, IDisposable
    {
        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromMinutes(5);

        readonly TimeSpan _timeout;

        public RemoteObject() { }

        public RemoteObject(TimeSpan timeout)
        {
            _timeout = timeout;
        }

        public override object InitializeLifetimeService()
        {
            if (_timeout == TimeSpan.Zero)
                return null;

            var lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // Lease times can only be changed while the lease is still in its Initial state, so an
            // already active lease is returned unchanged.
            if (lease != null && lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial)
            {
                lease.InitialLeaseTime = _timeout;
                lease.SponsorshipTimeout = _timeout;
                lease.RenewOnCallTime = _timeout;
            }
            return lease;
        }

        public virtual string ProxyInstanceClass => null;

        public virtual void Dispose()
        {
            RemotingServices.Disconnect(this);
        }
    }
}
