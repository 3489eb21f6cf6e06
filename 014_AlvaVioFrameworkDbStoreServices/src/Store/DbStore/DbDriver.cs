using System;
using AlvaVio.Library.Services.ThreadsWatcher;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore
{
	/// <summary>
	/// Абстрактный драйвер для бд
	/// </summary>
	public class DbDriver : IDisposable
	{
		/// <summary>
		/// Открыть
		/// </summary>
		/// <param name="connectionString">строка соединения с базой</param>
		public virtual void Open(string connectionString)
		{
			// Derived drivers must override this. The base class has no connection of its own.
			throw new NotImplementedException();
		}

		/// <summary>
		/// создать транзакцию
		/// </summary>
		public virtual void CreateTransaction()
		{
		}
		/// <summary>
		/// записать транзакцию в бд
		/// </summary>
		public virtual void CommitTransaction()
		{
		}

		/// <summary>
		/// откатить транзакцию
		/// </summary>
		public virtual void RollbackTransaction()
		{
		}

		/// <summary>
		/// закрыть драйвер
		/// </summary>
		public virtual void Close()
		{
		}
		/// <summary>
		/// Dispose only calls Close, so a Close override must tolerate a driver that was never
		/// opened.
		/// </summary>
		public void Dispose()
		{
			this.Close();
		}

		/// <summary>
		/// Флаг подключения
		/// </summary>
		public virtual bool Alive
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Выполняет скрипт создания базы
		/// </summary>
		/// <param name="script">Скрипт</param>
		public virtual void RunScript(string script)
		{
			throw new NotImplementedException();
		}
	}
}
