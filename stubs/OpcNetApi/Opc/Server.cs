// Stands in for the OPC .NET API (OpcNetApi.dll), namespace Opc: the server wrapper, its factory and connect data.
using System;
using System.Net;

namespace Opc
{
    public class ConnectData
    {
        public ConnectData(NetworkCredential credentials, WebProxy proxy)
        {
            Credentials = credentials;
            Proxy = proxy;
        }

        public NetworkCredential Credentials { get; }
        public WebProxy Proxy { get; }
    }

    /// <summary>A connected server instance behind the wrapper.</summary>
    public interface IServer : IDisposable
    {
    }

    /// <summary>Creates the server instance for a URL (the COM or XML-DA transport).</summary>
    public abstract class Factory
    {
        public abstract IServer CreateInstance(URL url, ConnectData connectData);
    }

    /// <summary>
    /// Wraps a server reached through a factory: Connect creates the instance, Disconnect drops it.
    /// </summary>
    public class Server
    {
        private readonly Factory m_factory;
        protected IServer m_server;

        public Server(Factory factory, URL url)
        {
            m_factory = factory ?? throw new ArgumentNullException(nameof(factory));
            Url = url ?? throw new ArgumentNullException(nameof(url));
        }

        public URL Url { get; }

        public bool IsConnected => m_server != null;

        public virtual void Connect(ConnectData connectData)
        {
            if (m_server != null) throw new InvalidOperationException("The server is already connected.");
            m_server = m_factory.CreateInstance(Url, connectData);
        }

        public virtual void Disconnect()
        {
            if (m_server == null) throw new InvalidOperationException("The server is not connected.");
            m_server.Dispose();
            m_server = null;
        }

        protected T Connected<T>() where T : class, IServer
        {
            if (m_server == null) throw new InvalidOperationException("The server is not connected.");
            return (T)m_server;
        }
    }
}

namespace Opc.Ae
{
    /// <summary>Alarms and events server: only created by the callers, the stand-in serves none.</summary>
    public class Server : Opc.Server
    {
        public Server(Factory factory, URL url) : base(factory, url) { }
    }
}

namespace Opc.Dx
{
    /// <summary>Data exchange server: only created by the callers, the stand-in serves none.</summary>
    public class Server : Opc.Server
    {
        public Server(Factory factory, URL url) : base(factory, url) { }
    }
}
