using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using MySql.Data.MySqlClient;
using FB;
using RuntimeHost.StandIn;
using SelbeLia;
using SelbeLia.Common;
using SelbeLia.DB;
using SelbeLia.DB.Drivers;
using SelbeLia.DB.Instances;
using SelbeLia.DB.TreeStruct;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.DB.Tests
{
	/// <summary>
	/// The DB connectors as the runtime joins them: the host starts the support layer
	/// (SelbeLiaHlp.InitInstance, SelbeLiaDBInitializer), opens a project whose services holder
	/// gets the drivers service, and puts connector objects into the system tree; the archives
	/// take the driver through DBConnectorHlp.Driver.
	/// </summary>
	[TestClass]
	public class DBConnectorTests
	{
		private static HostApplication _application;
		private static HostProject _project;
		private static HostTreeItem _computer;
		private static IRTManager _rtManager;

		[ClassInitialize]
		public static void StartHost(TestContext context)
		{
			_application = new HostApplication();
			SelbeLiaHlp.InitInstance(_application);
			SelbeLiaCommonInitializer.Initialize();
			SelbeLiaCommon35Initializer.Initialize();
			FBInitializer.Initialize();
			SelbeLiaDBInitializer.Initialize();
			_project = _application.OpenProject("DBTest", Path.Combine(Path.GetTempPath(), "SelbeLia.DB.Tests", Guid.NewGuid().ToString("N")));
			_computer = _project.AddComputer("Компьютер1");
			((IServicesHolder)_project.ProjectHlp).InitServicesHolder(_project);
			// the runtime session's first step puts the project into runtime, where the connection
			// settings hand the driver the whole list of servers and the drivers service caches the drivers
			_rtManager = (IRTManager)_project.NewRTManager();
			_rtManager.Init(_project);
		}

		[ClassCleanup]
		public static void StopHost()
		{
			_rtManager.Done();
			Directory.Delete(_project.Path, true);
		}

		private static DBConnectorHlp AddConnector<T>(string name, Action<T> settings) where T : DbConnectorInstance
		{
			var type = new DbConnectorType { TypeID = name, InstanceClass = typeof(T).FullName + ", SelbeLia.DB" };
			var hostObject = (DbConnectorHostObject)type.CreateHostObject();
			settings((T)hostObject.DbInstance);
			var item = _computer.AddObject(name, hostObject, TreeItemType.Object, EObjectType.otDBConnector);
			return (DBConnectorHlp)ITreeObjectHlp.CreateHlp(item);
		}

		[TestMethod]
		public void FirebirdConnectorCreatesDatabaseAndRunsParameterisedInsertAndSelect()
		{
			// /tmp: the firebird user writes the file; user, password and server are the connector's defaults
			var database = Path.Combine(Path.GetTempPath(), "selbelia_db_" + Guid.NewGuid().ToString("N") + ".fdb");
			var connector = AddConnector<FirebirdInstance>("Firebird", instance => instance.Database = database);
			try
			{
				using (FirebirdConnection connection = ((FirebirdDriver)connector.Driver).CreatePersistConnection())
				{
					Assert.IsTrue(File.Exists(database));
					connection.RunScript("CREATE TABLE EVENTS (ID INTEGER NOT NULL, TEXT VARCHAR(40))");
					connection.CreateTransaction();
					FbCommand insert = connection.CreateCommand("INSERT INTO EVENTS (ID, TEXT) VALUES (@ID, @TEXT)");
					connection.AddParameter(insert, 0, "@ID", FbDbType.Integer, 7);
					connection.AddParameter(insert, 1, "@TEXT", FbDbType.VarChar, 40, "Авария насоса");
					insert.ExecuteNonQuery();
					connection.CommitTransaction();

					FbCommand select = connection.CreateCommand("SELECT TEXT FROM EVENTS WHERE ID = @ID");
					connection.AddParameter(select, 0, "@ID", FbDbType.Integer, 7);
					Assert.AreEqual("Авария насоса", select.ExecuteScalar());
				}
			}
			finally
			{
				File.Delete(database);
			}
		}

		[TestMethod]
		public void FirebirdConnectorReadsFailsOverFromADeadServerAndRefusesAWrongPassword()
		{
			var database = Path.Combine(Path.GetTempPath(), "selbelia_db_" + Guid.NewGuid().ToString("N") + ".fdb");
			try
			{
				// a read on a good server: the driver creates the database and opens its connection once
				var good = AddConnector<FirebirdInstance>("FirebirdRead", instance => instance.Database = database);
				using (var connection = (FbConnection)good.Driver.OpenConnection())
					Assert.AreEqual(1, new FbCommand("SELECT 1 FROM RDB$DATABASE", connection).ExecuteScalar());

				var failover = AddConnector<FirebirdInstance>("FirebirdFailover", instance =>
				{
					instance.Server = "deadhost,127.0.0.1";
					instance.Database = database;
				});
				Assert.ThrowsException<DataException>(() => failover.Driver.OpenConnection());
				using (var connection = (FbConnection)failover.Driver.OpenConnection())
					Assert.AreEqual(ConnectionState.Open, connection.State);

				var wrongPassword = AddConnector<FirebirdInstance>("FirebirdPassword", instance =>
				{
					instance.Database = database;
					instance.UserPassword = "wrong";
				});
				var error = Assert.ThrowsException<DataException>(() => wrongPassword.Driver.OpenConnection());
				StringAssert.StartsWith(error.Message, "Ошибка подключения");
			}
			finally
			{
				File.Delete(database);
			}
		}

		[TestMethod]
		public void FirebirdConnectorRefusesRelativeDatabaseOnRemoteServer()
		{
			var connector = AddConnector<FirebirdInstance>("FirebirdRemote", instance => instance.Server = "dbserver.invalid");
			Assert.ThrowsException<InvalidOperationException>(() => ((FirebirdDriver)connector.Driver).CreatePersistConnection());
		}

		[TestMethod]
		public void MySqlConnectorFailsOverFromBadServerToLocalhost()
		{
			var connector = AddConnector<MySQLInstance>("MySQL", instance =>
			{
				instance.Server = "nosuchhost.invalid,localhost";
				instance.Database = "selbelia_test";
				instance.UserName = "selbelia";
				instance.UserPassword = "selbelia";
			});
			IDBDriver driver = connector.Driver;
			var states = new List<bool>();
			driver.OnConnectionStateChanged += states.Add;

			Assert.ThrowsException<DataException>(() => driver.OpenConnection());
			// the next connection goes to the next server, through the same driver from the service's cache
			using (var connection = (MySqlConnection)connector.Driver.OpenConnection())
			{
				Assert.AreEqual("selbelia_test", new MySqlCommand("SELECT DATABASE()", connection).ExecuteScalar());
			}
			CollectionAssert.AreEqual(new[] { false, true }, states);
			Assert.AreEqual(true, driver.ConnectionAlive);
		}
	}
}
