/*
 * Wraps an IAdoConnection and forwards every call and property to it, with no state or caching of
 * its own. Each read therefore returns the wrapped connection's current value, and each write
 * lands on it immediately. Several helpers wrapping the same connection see each other's changes.
 */
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
    public class AdoConnectionHlp
    {
        /// <summary>
        /// The only state; every member delegates to it.
        /// </summary>
        private IAdoConnection _connection;

        public AdoConnectionHlp(IAdoConnection connection)
        {
            _connection = connection;
        }

        public object GetConnection()
        {
            return _connection.GetConnection();
        }

        public void Close()
        {
            _connection.Close();
        }

        public string Server
        {
            get { return _connection.Server; }
            set { _connection.Server = value; }
        }

        public string Database
        {
            get { return _connection.Database; }
            set { _connection.Database = value; }
        }

        public string UserName
        {
            get { return _connection.UserName; }
            set { _connection.UserName = value; }
        }

        public string UserPassword
        {
            get { return _connection.UserPassword; }
            set { _connection.UserPassword = value; }
        }

        public bool IntegratedAuth
        {
            get { return _connection.IntegratedAuth; }
            set { _connection.IntegratedAuth = value; }
        }

        public EProviderType Provider
        {
            get { return _connection.Provider; }
            set { _connection.Provider = value; }
        }

        public int Id
        {
            get { return _connection.Id; }
            set { _connection.Id = value; }
        }

        public string Name
        {
            get { return _connection.Name; }
            set { _connection.Name = value; }
        }

        /// <summary>
        /// Only a getter is exposed, and it returns whatever the wrapped connection reports at the
        /// time of the call.
        /// </summary>
        public string ConnectionString => _connection.ConnectionString;
    }
}
