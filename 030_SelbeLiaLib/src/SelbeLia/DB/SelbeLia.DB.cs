using System;
using System.CodeDom.Compiler;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Runtime.InteropServices;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.OracleClient;
using System.Data.OleDb;
using AlvaVio.Library;
using FB;
using FB.TreeStruct;
using FirebirdSql.Data.FirebirdClient;
using SelbeLiaLib;
using SelbeLia.Hlp;
using SelbeLia.Config;
using Microsoft.Win32;
using System.Runtime;
using System.Security.Cryptography;
using MySql.Data.MySqlClient;
namespace SelbeLia.DB
{
	public class SelbeLiaDBInitializer
	{
		public static void Initialize()
		{
			SelbeLiaHlp.Instance.InitProject += Instance_InitProject;
		}
		private static void Instance_InitProject(SelbeLiaHlp sender, IProjectHlp project)
		{
			var service = new Drivers.DBDriversService();
			project.Services.AddService(typeof(IDBDriversService), service);
			project.Services.AddService(typeof(Drivers.DBDriversService), service);
		}
	}
}
namespace SelbeLia.DB.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;
		internal Resources()
		{
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					ResourceManager temp = new ResourceManager("SelbeLia.DB.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
	}
	[GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "15.1.0.0")]
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static Settings defaultInstance = (Settings)Synchronized(new Settings());
		public static Settings Default
		{
			get
			{
				return defaultInstance;
			}
		}
	}
}
namespace SelbeLia.DB.TreeStruct
{
	[Serializable, ComVisible(true), Guid("9243F310-5D47-442A-B2FB-FC687D3E1025")]
	public class DbConnectorHostObject : CompositeHostObject, IDbConnector, IRTObject
	{
		private DBExportOptions _exportOptions = DBExportOptions.UseUTCTime;
		object IDbConnector.Connection
		{
			get
			{
				return Instance;
			}
		}
		bool _enableArchiveExport;
		bool IDbConnector.EnableArchiveExport
		{
			get
			{
				return _enableArchiveExport;
			}
			set
			{
				_enableArchiveExport = value;
			}
		}
		uint IDbConnector.ExportOptions
		{
			get
			{
				return (uint)_exportOptions;
			}
			set
			{
				_exportOptions = (DBExportOptions)value;
			}
		}
		public Instances.DbConnectorInstance DbInstance
		{
			get
			{
				return (Instances.DbConnectorInstance)Instance;
			}
		}
		#region IRTObject Members
		void IRTObject.get_DesignMode(out int pbDesignMode)
		{
			throw new NotImplementedException();
		}
		void IRTObject.put_DesignMode(int bDesignMode)
		{
			if (bDesignMode == 0 && _enableArchiveExport)
			{
				StartArchiveExport();
			}
		}
		#endregion
		private void StartArchiveExport()
		{
			var type = Type.GetType("DBExport.DBExportFB, DBExport");
			var exporter = (IFBControl)Activator.CreateInstance(type);
			exporter.put_TreeItem(_hostTreeItem.TreeItem);
		}
	}
	public class LegacyDbConnectorType : DbConnectorType
	{
		public Guid LegacyGUID;
		public override object CreateHostObject()
		{
			return Activator.CreateInstance(Type.GetTypeFromCLSID(LegacyGUID));
		}
	}
	public class DbConnectorType : ItemType
	{
		public override ItemKind Kind
		{
			get { return ItemKind.DbConnector; }
		}
		public override object CreateHostObject()
		{
			var hostObject = new DbConnectorHostObject();
			hostObject.Instance = (CompositeInstance)CreateInstance();
			return hostObject;
		}
	}
	[Flags]
	public enum DBExportOptions
	{
		UseUTCTime = 1,
	}
}
namespace SelbeLia.DB.Instances
{
	[Serializable]
	public abstract class DbConnectorInstance : CompositeInstance, IAdoConnection
	{
		protected string _userName = string.Empty;
		protected string _userPassword = string.Empty;
		protected string _database = string.Empty;
		[DisplayName("Пароль"), PasswordPropertyText(true), Category("Подключение")]
		public string UserPassword
		{
			get { return _userPassword; }
			set { _userPassword = value; }
		}
		[DisplayName("Пользователь"), Category("Подключение")]
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}
		[DisplayName("База"), Category("Подключение")]
		public string Database
		{
			get { return _database; }
			set { _database = value; }
		}
		public DbConnectorInstance(string typeID) : base(typeID)
		{
		}
		[System.ComponentModel.Browsable(false)]
		public override ItemKind Kind
		{
			get
			{
				return ItemKind.DbConnector;
			}
		}
		public override Type[] GetPropPages()
		{
			return new Type[]
						{
							typeof(CompositeHostObjectPP), //Стандартный интерфейс редактирования свойств Мастер
							System.Type.GetType("DBExport.DbConnectorExportPP, DBExport")
						};			
		}
		void IAdoConnection.Close()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		[Browsable(false)]
		public abstract string ConnectionString { get; }

		[Browsable(false)]
		public virtual string Server { get { return ""; } set { } }
		[Browsable(false)]
		public abstract EProviderType Provider { get; set; }
		object IAdoConnection.GetConnection()
		{
			throw new Exception("The method or operation is not implemented.");
		}
		int IAdoConnection.Id
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
		bool IAdoConnection.IntegratedAuth
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
		string IAdoConnection.Name
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}
	}
	[TypeConverter(typeof(AlvaVio.Library.LocalizedEnumConverter<FirebirdServerType>))]
	public enum FirebirdServerType
	{
		[MyDisplayName("Внешний")]
		Default = 0,
		[MyDisplayName("Встроенный")]
		Embedded = 1,
	}
	[Serializable]
	public class FirebirdInstance : DbConnectorInstance
	{
		private FirebirdServerType _serverType;
		private string _server;
		public FirebirdInstance(string typeID) : base(typeID)
		{
			_userName = "SYSDBA";
			_userPassword = "masterkey";
			_database = "archive.fdb";
			_server = "localhost";
		}
		[System.ComponentModel.Browsable(false)]
		public override string ConnectionString
		{
			get
			{
				return CreateConnectionStringFor(Server);
			}
		}
		public string CreateConnectionStringFor(string server)
		{
			return string.Format("data source={0};initial catalog={1};user id={2};password={3};server type={4};character set=utf8;pooling=false;client library={5}", server, DatabaseFullName, UserName, UserPassword, (int)_serverType, ClientLibrary);
		}
		[System.ComponentModel.Browsable(false)]
		public string DatabaseFullName
		{
			get
			{
				if (Path.IsPathRooted(Database))
				{
					return Database;
				}
				else if (HostObject != null)
				{
					return Path.Combine(((ITreeObjectHlp)((VavFolder)HostObject).HostTreeItem).Project.Path, Database);
				}
				else
				{
					return Database;
				}
			}
		}
		[Browsable(false)]
		public override EProviderType Provider
		{
			get
			{
				return EProviderType.ptFirebird;
			}
			set
			{
				throw new NotImplementedException();
			}
		}
		[DisplayName("Тип сервера"), Category("Подключение")]
		public FirebirdServerType ServerType
		{
			get { return _serverType; }
			set { _serverType = value; }
		}
		[DisplayName("Сервер"), Category("Подключение"), Browsable(true)]
		public override string Server
		{
			get { return _server; }
			set { _server = value; }
		}
		[System.ComponentModel.Browsable(false)]
		public string ClientLibrary
		{
			get { return _serverType == FirebirdServerType.Default ? "fbclient.dll" : @"firebird\fbembed.dll"; }
		}
	}
	
	[Serializable]
	public class MySQLInstance : DbConnectorInstance
	{
		protected string _server = string.Empty;
		public MySQLInstance(string typeID) : base(typeID)
		{
		}
		[DisplayName("Сервер"), Category("Подключение"), Browsable(true)]
		public override string Server
		{
			get { return _server; }
			set { _server = value; }
		}
		[Browsable(false)]
		public override string ConnectionString
		{
			get
			{
				return string.Format("server={0};user id={1}; password={2}; database={3}; pooling=false", Server, UserName, UserPassword, Database);
			}
		}
		[Browsable(false)]
		public override EProviderType Provider
		{
			get
			{
				return EProviderType.ptMySQL;
			}
			set
			{
				throw new NotImplementedException();
			}
		}
	}
}
namespace SelbeLia.DB.Drivers
{
	public class DbConnectionBase : IDisposable
	{
		public virtual void Open(string connectionString)
		{
			throw new NotImplementedException();
		}

		public virtual void Open(string connectionString, bool createIfNotExists)
		{
			throw new NotImplementedException();
		}

		public virtual void CreateTransaction()
		{
		}

		public virtual void CommitTransaction()
		{
		}

		public virtual void RollbackTransaction()
		{
		}

		public virtual void Close()
		{
		}

		public void Dispose()
		{
			Close();
		}

		public virtual bool Alive
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		public virtual void RunScript(string script)
		{
			throw new NotImplementedException();
		}
	}
	public abstract partial class DBDriverBase : IDBDriver
	{
		public const string ConnectionStateCategory = "SelbeLia.DB.Drivers.DBDriverBase:ConnectionStatus";
		public static readonly TimeSpan ConnectionTimeout = TimeSpan.FromSeconds(30);
		public bool? ConnectionAlive { get; set; }
		private readonly object _lockConnectionAlive = new object();
		#region OnConnectionStateChanged
		public event Action<bool> OnConnectionStateChanged;
		void InvokeOnConnectionStateChanged(bool obj)
		{
			Action<bool> handler = OnConnectionStateChanged;
			if (handler != null) handler(obj);
		}
		#endregion
		private readonly object _serverSynchObj = new object();
		private AlvaVio.Library.IServerEntry _servers;
		//Закрыть конструктор, использовать New
		protected DBDriverBase()
		{
		}
		public static IDBDriver New(SelbeLia.DB.IDBConnectionInfoHolder connectionInfoHolder)
		{
			DBDriverBase driver;
			switch (connectionInfoHolder.ProviderType)
			{
				case EProviderType.ptInterBase: driver = new InterBaseDriver(); break;
				case EProviderType.ptMSSQL: driver = new MSSQLDriver(); break;
				case EProviderType.ptOracle: driver = new OracleDriver(); break;
				case EProviderType.ptSybase: driver = new SybaseDriver(); break;
				case EProviderType.ptMySQL: driver = new MySQLDriver(); break;
				case EProviderType.ptFirebird: driver = new FirebirdDriver(); break;
				default: throw new Exception("default:");
			}
			driver.Init(connectionInfoHolder);
			return driver;
		}
		public bool IsFeauturePresent
		{
			get
			{
				var featureAttribute = (FeatureRequireAttribute)Attribute.GetCustomAttribute(GetType(), typeof(FeatureRequireAttribute));
				return featureAttribute == null || featureAttribute.HasProgramFeature();
			}
		}
		private void Init(SelbeLia.DB.IDBConnectionInfoHolder connectionInfoHolder)
		{
			_connectionInfoInfoHolder = connectionInfoHolder;
			if (!SelbeLiaHlp.Instance.DesignMode)
			{
				var featureAttribute = (FeatureRequireAttribute)Attribute.GetCustomAttribute(GetType(), typeof(FeatureRequireAttribute));
				if (featureAttribute != null)
				{
					//На сервере проверяем драйвер всегда, на клиенте если разрешена возможность использования клиента
					if (connectionInfoHolder.IsMainArchiveComputer || !ProgramFeatures.UseArchiveClient) featureAttribute.Check();
				}
			}
		}
		public System.Data.Common.DbConnection OpenConnection()
		{
			var connection = CreateNewConnection(ConnectionString);
			try
			{
				connection.Open();
				TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, true);
			}
			catch (Exception ex)
			{
				var exc = new DataException(string.Format("Ошибка подключения к {0} ({1})", this, ex.Message), ex);
				TimedTrace.WriteException(this, ConnectionStateCategory, exc);
				TimedTrace.SetCategoryStatusForSource(this, ConnectionStateCategory, false);
				lock (_serverSynchObj) { _servers.Next(); } // switch to the next ip address to try to connect to
				lock (_lockConnectionAlive)
				{
					if (ConnectionAlive != false)
					{
						ConnectionAlive = false;
						InvokeOnConnectionStateChanged(false);
					}
				}
				throw exc;
			}
			lock (_lockConnectionAlive)
			{
				if (ConnectionAlive != true)
				{
					ConnectionAlive = true;
					InvokeOnConnectionStateChanged(true);
				}
			}
			return connection;
		}
		public void RequestFeature(EProgramFeature feature)
		{
			if (feature != EProgramFeature.pfUseArchiveClient)
			{
				var featureAttribute = (FeatureRequireAttribute)Attribute.GetCustomAttribute(GetType(), typeof(FeatureRequireAttribute));
				if (featureAttribute != null) featureAttribute.Check();
			}
		}
		public abstract System.Data.Common.DbConnection CreateNewConnection(string connectionString);
		/// <summary>
		/// После изменения connection string переткётся на первый доступный
		/// </summary>
		public string ConnectionString
		{
			get
			{
				lock (_serverSynchObj)
				{
					CreateEntryIfNeed();
					return CreateConnectionStringFor(_servers.Current);
				}
			}
		}
		public abstract string CreateConnectionStringFor(string server);
		private void CreateEntryIfNeed()
		{
			string servers = ConnectionInfoHolder.Servers;
			if ((_servers == null) || (_servers.Source != servers))
			{
				_servers = new ServerNamesEntry(servers);
			}
		}
		protected Instances.DbConnectorInstance DbConnectorInstance
		{
			get
			{
				return ((TreeStruct.DbConnectorHostObject)((ITreeObjectHlp)((MsDBConnectionInfoHolder)ConnectionInfoHolder).Connector).FBObject).DbInstance;
			}
		}
		protected SelbeLia.DB.IDBConnectionInfoHolder ConnectionInfoHolder
		{
			get { return _connectionInfoInfoHolder; }
		}
		public EProviderType Type
		{
			get { return ConnectionInfoHolder.ProviderType; }
		}
		public override string ToString()
		{
			if (ConnectionInfoHolder == null) return "null";
			return string.Format("Сервер={0};БД={1}", ConnectionInfoHolder.Servers, ConnectionInfoHolder.Database);
		}
	}
	public class DBDriversService : IDBDriversService
	{
		private readonly Dictionary<int, IDBDriver> _driverById = new Dictionary<int, IDBDriver>();
		private readonly object _driversSynchObj = new object();
		public IDBDriver GetDriverFromCache(IDBConnectionInfoHolder connectionInfoHolder)
		{
			lock (_driversSynchObj)
			{
				if (!_driverById.ContainsKey(connectionInfoHolder.ID))
				{
					_driverById[connectionInfoHolder.ID] = CreateNewDriver(connectionInfoHolder);
				}
				return _driverById[connectionInfoHolder.ID];
			}
		}
		public IDBDriver CreateNewDriver(IDBConnectionInfoHolder connectionInfoHolder)
		{
			return DBDriverBase.New(connectionInfoHolder);
		}
		public void ClearCache()
		{
			lock (_driversSynchObj)
			{
				_driverById.Clear();
			}
		}
	}

	public class FirebirdConnection : DbConnectionBase
	{
		private FirebirdSql.Data.FirebirdClient.FbConnection _connection;
		private FirebirdSql.Data.FirebirdClient.FbTransaction _transaction;
		private readonly Dictionary<string, FirebirdSql.Data.FirebirdClient.FbCommand> _commands = new Dictionary<string, FirebirdSql.Data.FirebirdClient.FbCommand>();

		public FirebirdSql.Data.FirebirdClient.FbCommand CreateCommand(string commandText)
		{
			lock (this)
			{
				FbCommand cmd;
				if (!_commands.TryGetValue(commandText, out cmd))
				{
					cmd = CreateNewCommand(commandText);
					_commands.Add(commandText, cmd);
				}
				else if (!ReferenceEquals(_transaction, cmd.Transaction))
				{
					cmd.Transaction = _transaction;
				}
				return cmd;
			}
		}
		public FirebirdSql.Data.FirebirdClient.FbCommand CreateNewCommand(string commandText)
		{
			return new FbCommand(commandText, _connection, _transaction);
		}
		public void ExecuteNewCommandNonQuery(string commandText)
		{
			using (FirebirdSql.Data.FirebirdClient.FbCommand command = CreateNewCommand(commandText))
			{
				command.ExecuteNonQuery();
			}
		}
		public FbParameter AddParameter(FirebirdSql.Data.FirebirdClient.FbCommand command, int index, string name, FirebirdSql.Data.FirebirdClient.FbDbType type, object value)
		{
			return AddParameter(command, index, name, type, 0, value, ParameterDirection.Input);
		}
		public FbParameter AddParameter(FirebirdSql.Data.FirebirdClient.FbCommand command, int index, string name, FirebirdSql.Data.FirebirdClient.FbDbType type, int size, object value)
		{
			return AddParameter(command, index, name, type, size, value, ParameterDirection.Input);
		}
		public FbParameter AddParameter(FirebirdSql.Data.FirebirdClient.FbCommand command, int index, string name, FirebirdSql.Data.FirebirdClient.FbDbType type, object value, ParameterDirection direction)
		{
			return AddParameter(command, index, name, type, 0, value, direction);
		}
		public FbParameter AddParameter(FirebirdSql.Data.FirebirdClient.FbCommand command, int index, string name, FirebirdSql.Data.FirebirdClient.FbDbType type, int size, object value, ParameterDirection direction)
		{
			var parameter = (index < command.Parameters.Count) ? command.Parameters[index] : command.Parameters.Add(name, type, size);
			parameter.Direction = direction;
			parameter.Value = value;
			return parameter;
		}

		public override void Open(string connectionString)
		{
			Open(connectionString, false);
		}

		public override void Open(string connectionString, bool createIfNotExists)
		{
			_connection = new FirebirdSql.Data.FirebirdClient.FbConnection(connectionString);
			if (createIfNotExists)
			{
				if (string.IsNullOrEmpty(_connection.DataSource) || AlvaVio.Library.Network.IPAddressHlp.IsLocalAddress(_connection.DataSource))
				{
					//Если база данных локальная то программно проверяем её наличие
					var path = Path.GetDirectoryName(_connection.Database);
					if (!string.IsNullOrEmpty(path) && !Directory.Exists(path))
					{
						Directory.CreateDirectory(path);
					}
					if (!File.Exists(_connection.Database))
					{
						FbConnection.CreateDatabase(connectionString);
					}
				}
				else
				{
					//На удалённой базе данных запустим клиент с ошибкой
					try
					{
						_connection.Open();
						return; //Соединение уже установлено
					}
					catch (Exception)
					{
						FbConnection.CreateDatabase(connectionString);
					}
				}
			}
			_connection.Open();
		}

		public override void CreateTransaction()
		{
			_transaction = _connection.BeginTransaction();
		}

		public override void CommitTransaction()
		{
			if (_transaction != null) _transaction.Commit();
			_transaction = null;
		}

		public override void RollbackTransaction()
		{
			if (_transaction != null) _transaction.Rollback();
			_transaction = null;
		}

		public override void Close()
		{
			if (_connection != null)
			{
				foreach (var command in _commands.Values)
				{
					command.Dispose();
				}
				_commands.Clear();
				_connection.Close();
				_connection = null;
			}
		}

		public override bool Alive
		{
			get { return (_connection != null && _connection.State != ConnectionState.Closed && _connection.State != ConnectionState.Broken); }
		}

		/// <summary>
		/// Запускает переданные сценарий на выполнение Firebird
		/// </summary>
		/// <param name="script">Сценарий</param>
		public override void RunScript(string script)
		{
			ExecuteNewCommandNonQuery(script);
		}

		public static string CreateEmbeddedConnectionString(string path)
		{
			return string.Format(@"data source=127.0.0.1;initial catalog={0};user id=SYSDBA;password=masterkey;server type=1;character set=utf8;pooling=false;client library=firebird\fbembed.dll", path);
		}
	}

	public class FirebirdDriver : DBDriverBase
	{
		public FirebirdConnection CreatePersistConnection()
		{
			bool localConnection = AlvaVio.Library.Network.IPAddressHlp.ContainLocalAddress(ConnectionInfoHolder.Servers);
			if(!localConnection && !Path.IsPathRooted(ConnectionInfoHolder.Database))
			{
				throw new InvalidOperationException(string.Format("Для использования сетевой БД необходимо указывать полный путь : {0}", ConnectionInfoHolder.Database));
			}
			var fbConnection = new FirebirdConnection();
			fbConnection.Open(ConnectionString, localConnection);
			return fbConnection;
		}

		public override System.Data.Common.DbConnection CreateNewConnection(string connectionString)
		{
			//server type=1 - Embedded SQL
			//initial catalog - путь к файлу
			//client library - путь к embedded .dll
			var conn = new FirebirdSql.Data.FirebirdClient.FbConnection(connectionString);
			if ((string.IsNullOrEmpty(conn.DataSource) || AlvaVio.Library.Network.IPAddressHlp.IsLocalAddress(conn.DataSource)) && !File.Exists(conn.Database))
			{
				FirebirdSql.Data.FirebirdClient.FbConnection.CreateDatabase(connectionString);
			}
			return conn;
		}

		public override string CreateConnectionStringFor(string server)
		{
			return ((Instances.FirebirdInstance)DbConnectorInstance).CreateConnectionStringFor(server);
		}
	}
    public class InterBaseDriver : DBDriverBase
    {
        public override System.Data.Common.DbConnection CreateNewConnection(string connectionString)
        {
            throw new NotImplementedException();
        }

        public override string CreateConnectionStringFor(string server)
        {
            var connInfo = ConnectionInfoHolder;
            string ibDatabase = connInfo.Database;
            string ibUserName = connInfo.UserName;
            string ibUserPassword = connInfo.UserPassword;
            return string.Format("data source={0};user id={1};password={2};auto_commit = true;free_threading=true;", ibDatabase, ibUserName, ibUserPassword);
        }
    }
    public class MSSQLDriver : DBDriverBase
    {
        public override System.Data.Common.DbConnection CreateNewConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
		}

        public override string CreateConnectionStringFor(string server)
        {
            var connInfo = ConnectionInfoHolder;
            string mssqlDatabase = connInfo.Database;
            bool integratedAuth = connInfo.IntegratedAuth;
            string mssqlUserName = connInfo.UserName;
            string mssqlUserPassword = connInfo.UserPassword;
            if (!integratedAuth)
            {
                return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};Connect Timeout=30;",
                server, mssqlDatabase, mssqlUserName, mssqlUserPassword);
            }
            return string.Format("Data Source={0};Initial Catalog={1};Integrated Security=SSPI;Connect Timeout=30;",
                server, mssqlDatabase);
        }

        public SqlConnection SqlConnection
        {
            get
            {
                return (SqlConnection)OpenConnection();
            }
        }
    }

    public class MySQLDriver : DBDriverBase
    {
        public override System.Data.Common.DbConnection CreateNewConnection(string connectionString)
        {
            return new MySqlConnection(connectionString);
        }

        public override string CreateConnectionStringFor(string server)
        {
            var connInfo = ConnectionInfoHolder;
            string mysqlDatabase = connInfo.Database;
            string mysqlUserName = connInfo.UserName;
            string mysqlUserPassword = connInfo.UserPassword;
            return String.Format("server={0};user id={1}; password={2}; database={3}; Connect Timeout={4}", server, mysqlUserName, mysqlUserPassword, mysqlDatabase, (int)ConnectionTimeout.TotalSeconds);
        }

        public MySqlConnection MySqlConnection
        {
            get
            {
                return (MySqlConnection)OpenConnection();
            }
        }
    }

    public class OracleDriver : DBDriverBase
    {
        public override System.Data.Common.DbConnection CreateNewConnection(string connectionString)
        {
			return new OracleConnection(connectionString);
		}

        public override string CreateConnectionStringFor(string server)
        {
            var connInfo = ConnectionInfoHolder;
            string oracleDatabase = connInfo.Database;
            string oracleUserName = connInfo.UserName;
            string oracleUserPassword = connInfo.UserPassword;
            return string.Format("Data Source={0};User ID={1};Password={2};",
                oracleDatabase, oracleUserName, oracleUserPassword);
        }

        public OracleConnection OracleConnection
        {
            get
            {
                return (OracleConnection)OpenConnection();
            }
        }
    }

    public class SybaseDriver : DBDriverBase
    {
        public override System.Data.Common.DbConnection CreateNewConnection(string connectionString)
        {
            throw new NotImplementedException();
		}

        public override string CreateConnectionStringFor(string server)
        {
            var connInfo = ConnectionInfoHolder;
            string sybaseDatabase = connInfo.Database;
            bool integratedAuth = connInfo.IntegratedAuth;
            string sybaseUserName = connInfo.UserName;
            string sybaseUserPassword = connInfo.UserPassword;
            if (!integratedAuth)
            {
                return string.Format("Data Source={0};Initial Catalog={1};User ID={2};Password={3};",
                server, sybaseDatabase, sybaseUserName, sybaseUserPassword);
            }
            return string.Format("Data Source={0};Initial Catalog={1};Integrated Security=SSPI;",
                server, sybaseDatabase);
        }
    }
}
