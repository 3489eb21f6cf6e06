using System;
using AlvaVio.Library.Network;
using SelbeLiaLib;

namespace SelbeLia.DB.Drivers
{
	/// <summary>
	/// Вторая часть базового драйвера БД: параметры подключения и члены IDBDriver,
	/// которые не зависят от вида БД
	/// </summary>
	public abstract partial class DBDriverBase
	{
		private SelbeLia.DB.IDBConnectionInfoHolder _connectionInfoInfoHolder;

		/// <summary>
		/// Среди серверов подключения есть этот компьютер
		/// </summary>
		public bool IsLocal
		{
			get { return IPAddressHlp.ContainLocalAddress(ConnectionInfoHolder.Servers); }
		}

		/// <summary>
		/// БД доступна: соединение с текущим сервером открывается
		/// </summary>
		public bool Exists
		{
			get
			{
				try
				{
					OpenConnection().Dispose();
					return true;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public bool SupportExport
		{
			get { return false; }
		}

		/// <summary>
		/// Архивы данных и событий ведутся в БД MSSQL, Oracle и Firebird
		/// </summary>
		public bool SupportArchiveData
		{
			get { return Type == EProviderType.ptMSSQL || Type == EProviderType.ptOracle || Type == EProviderType.ptFirebird; }
		}

		public bool SupportArchiveEvent
		{
			get { return SupportArchiveData; }
		}

		public bool SupportCallObjects
		{
			get { return false; }
		}

		public bool SupportStoreSettings
		{
			get { return false; }
		}

		public bool SupportRecovery
		{
			get { return false; }
		}

		public bool SupportDefrag
		{
			get { return false; }
		}

		public void RecoveryDb(bool asking)
		{
			throw new NotSupportedException(string.Format("Восстановление БД не поддерживается ({0})", this));
		}

		public void DefragDb(bool asking)
		{
			throw new NotSupportedException(string.Format("Дефрагментация БД не поддерживается ({0})", this));
		}
	}
}
