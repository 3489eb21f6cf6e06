using System;
using System.Runtime.Remoting;

namespace SelbeLia.Common
{
    /// <summary>
    /// A remote object type published by this computer's channels under its type name.
    /// </summary>
    public static class ProxyBase<T> where T : MarshalByRefObject
    {
        public static string ObjectUri
        {
            get { return typeof(T).FullName; }
        }

        /// <summary>
        /// Publishes T as a singleton (once per process).
        /// </summary>
        public static void Register()
        {
            foreach (var entry in RemotingConfiguration.GetRegisteredWellKnownServiceTypes())
                if (entry.ObjectType == typeof(T))
                    return;
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(T), ObjectUri, WellKnownObjectMode.Singleton);
        }
    }

    /// <summary>
    /// Answers another computer that tests whether a channel to this one works.
    /// </summary>
    public class ChannelTestingProxy : RemoteObject
    {
        public ChannelTestingProxy()
            : base(TimeSpan.Zero)
        {
        }

        public bool Test()
        {
            return true;
        }
    }
}
