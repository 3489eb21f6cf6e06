using System;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Library.Services.ThreadsWatcher;
using AlvaVio.Framework.Core.Services.System;
using AlvaVio.Framework.Core.DataModel.Instances.Events;
using System.Threading;
using AlvaVio.Framework.Core.Services.Store;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services;
using System.Diagnostics;
using AlvaVio.Framework.DbStore.Services.Store.DbStore.Actions;

namespace AlvaVio.Framework.DbStore.Services.Store.DbStore
{
	/// <summary>
	/// Параметры для комманды отметки рекорда как загруженного.
	/// </summary>
	public class MarkAsLoadedAction
	{
		/// <summary>
		/// Parameters of a queued MarkAsLoaded action. Loaded false marks the ids as unloaded.
		/// </summary>
		public long[] ItemIds;
		public bool Loaded;

		public override string ToString()
		{
			return (Loaded ? "MarkLoaded : " : "MarkUnloaded : ") + CollectionUtils.GetArrayString(ItemIds);
		}
	}

	/// <summary>
	/// Процедура записи в бд, выполняется в отдельном потоке (его еще называют bd thread или writer thread :) ) 
	/// </summary>
	public class StoreAction
	{

		/// <summary>
		/// Тип
		/// </summary>
		public readonly StoreActionType Type;
		/// <summary>
		/// Объект транзакции для записи в бд
		/// </summary>
		public readonly object Action;

		/// <summary>
		/// конструктор записи в бд
		/// </summary>
		/// <param name="type">тип записи</param>
		/// <param name="action">экшн записи(транзакция)</param>
		public StoreAction(StoreActionType type, object action)
		{
			this.Type = type;
			this.Action = action;
		}

		public override string ToString()
		{
			return Type + " : " + Action;
		}
	}

	/// <summary>
	/// Абстрактный класс хранилища на основе баз данных
	/// </summary>
	public abstract class DbStoreThread : IDisposable
	{
		/// <summary>
		/// Thread owning the driver connection. All writes and reads run from one queue, in the
		/// order they were enqueued.
		/// </summary>
		protected readonly DbStoreService _storeService;
		/// <summary>
		/// Размер блока идентификаторов, который будет на каждый раз выделяться транзакции 
		/// </summary>
		private const int AllocIdsDelta = 10;

		/// <summary>
		/// Размер для каждого выделяемого в бд блока
		/// </summary>
		private const int AllocIdsDeltaPortion = 1000;


		protected DbDriver _driver;

		/// <summary>
		/// поток, выполняющий запись в бд.
		/// </summary>
		private Thread _thread;

		/// <summary>
		/// флаг остановки дополнительного потока
		/// </summary>
		private bool _stopThread;

		/// <summary>
		/// Количество типов значений.
		/// </summary>
		public readonly int PropertyTypesCount = Enum.GetValues(typeof(AlvaVio.Framework.Core.DataModel.Types.StoreValueType)).Length;

		/// <summary>
		/// Максимальное кол-во ид-ов айтемов, запрашиваемых из единовременно.
		/// </summary>
		private const int MaxItemsInRequest = 100;

		/// <summary>
		/// Запись транзакции в бд
		/// </summary>
		/// <param name="trans">объект транзакции</param>
		protected abstract void WriteTransaction(TransactionEntry trans);

		/// <summary>
		/// выделить айдишники
		/// </summary>
		/// <param name="count">кол-во выделяемых идентификаторов</param>
		/// <returns>стартовый идентификатор</returns>
		protected abstract long AllocItemIds(int count);


		/// <summary>
		/// Записываает в бд список загруженных объектов
		/// </summary>
		/// <param name="longs">список идентификаторов</param>
		/// <param name="loaded">загружен/выключен</param>
		protected abstract void WriteLoadedList(IList<long> longs, bool loaded);


		/// <summary>
		///Акшен чтения  объектов из бд. Чтение может вестись по подгоняемым условиям.
		/// </summary>
		/// <param name="request">Передаваемый параметр характеризующий параметры выборки данных</param>
		protected abstract void ReadItems(ItemReaderRequest request);

		/// <summary>
		/// Объект для работы с потоками
		/// </summary>
		private readonly AutoResetEvent _threadEvent = new AutoResetEvent(false);

		/// <summary>
		/// Очередь действий для записи
		/// </summary>
		private readonly Queue<StoreAction> _actions = new Queue<StoreAction>();

		public DbStoreThread(DbStoreService storeService)
		{
			_storeService = storeService;
		}

		/// <summary>
		/// список удаленных айтемов, но для которых транзакция еще не проведена
		/// </summary>
		protected HashSet<long> _removedItemsInPendingTransaction = new HashSet<long>();

		/// <summary>
		/// Главный метод потока записи
		/// </summary>
		protected void WriterThread()
		{
			var globalContext = _storeService.ProjectInstance;
			var project = globalContext.ManagementService;

			// регистрирую событие опознавания потоков для службы наблюдения. 
			var threadService = SystemServices.Instance.GetService<ThreadsWatcherService>();
			if (threadService != null)
				threadService.RegisterCurrentThread(this.GetType().Name + "." + _storeService.ProjectName);
			try
			{
				_driver.Open(_storeService.ConnectionString);
				bool stopThreadFlag;
				do
				{
					// The stop flag is captured before the queue is drained. A loop that ran an
					// action resets it, so the thread exits only after an empty pass.
					stopThreadFlag = _stopThread;
					// Topping up ids here keeps the project's id range from running dry. With
					// FreeNextId at 10, an id block of 1000 is requested from the database.
					if (project.FreeNextId <= AllocIdsDelta)
					{
						var newId = AllocItemIds(AllocIdsDeltaPortion);
						project.SetNextId(newId, newId + AllocIdsDeltaPortion);
					}

					StoreAction action = null;
					lock (_actions)
					{
						while (_actions.Count > 0)
						{
							action = _actions.Dequeue();

							// While stopping, pending reads are dropped but writes are still
							// executed.
							if (stopThreadFlag && action.Type == StoreActionType.ReadItems)
							{
								action = null;
								continue;
							}
							else
							{
								break;
							}
						}
					}
					if (action != null)
					{
						try
						{
							if (LoggingService.Enable)
								LoggingService.Log("*Db " + action);
							var actionType = action.Type;
							switch (actionType)
							{
							case StoreActionType.WriteTransaction:
								// After corruption, writes and load marks are silently skipped,
								// while reads still run.
								if (!_storeService.Corrupted)
								{
									this.WriteTransaction((TransactionEntry)action.Action);
								}
								break;
							case StoreActionType.MarkAsLoaded:
								if (!_storeService.Corrupted)
								{
									var markAsLoadedParams = (MarkAsLoadedAction)action.Action;
									this.WriteLoadedList(markAsLoadedParams.ItemIds, markAsLoadedParams.Loaded);
								}
								break;
							case StoreActionType.ReadItems:
								var request = (ItemReaderRequest)action.Action;
								// A read error is stored on the request instead of marking the
								// store corrupted.
								try
								{
									if (request.Items != null && request.Items.Length > 0)
									{
										this.ReadItems(request);
									}
								}
								catch (Exception e)
								{
									request.Error = e;
								}
								// Waiters are released either by the event or by the post action.
								// When an event exists, the post action is not called here.
								request.State = ItemReaderRequestState.Completed;
								if (request.FirstStageCompletedEvent != null)
								{
									request.FirstStageCompletedEvent.Set();
								}
								else
								{
									request.CallPostAction();
								}
								if (request.Error != null)
									TimedTrace.WriteException(request.Error, request);
								break;
							}
						}
						catch (Exception e)
						{
							TimedTrace.WriteException(false, e, action);
							_storeService.Corrupted = true;
							// будим все потоки читающие initialaze load.
							foreach (var t in this._actions)
							{
								if (t.Type.Equals(StoreActionType.ReadItems))
								{
									var readAction = (ItemReaderRequest)t.Action;
									if (readAction.FirstStageCompletedEvent != null)
									{
										readAction.FirstStageCompletedEvent.Set();
									}
								}
							}
							globalContext.InvokeProjectCorruptedException(new NotifyProjectCorruptedEventArgs(string.Format("Ошибка выполнения операции : {0}", action), e));
						}
						stopThreadFlag = false;
					}
					else
					{
						// A 50 ms timeout keeps polling even when no Set arrives, for example
						// after AddTransaction.
						_threadEvent.WaitOne(TimeSpan.FromMilliseconds(50));
					}
				} while (!stopThreadFlag);
				// The session is ended only after a normal stop, never after an open failure.
				_storeService.EndSession(_driver);
			}
			catch (Exception e)
			{
				_storeService.Corrupted = true;
				globalContext.InvokeProjectCorruptedException(new NotifyProjectCorruptedEventArgs(string.Format("Ошибка открытия проекта"), e));
			}
			finally
			{
				// The driver is closed on every exit path, including a failed Open.
				_driver.Close();
			}
		}


		/// <summary>
		/// Общий дисюзнер
		/// </summary>
		public virtual void Dispose()
		{
			// Join waits until the whole queue, including every pending write, has been drained.
			_stopThread = true;
			_thread.Join();
		}

		/// <summary>
		/// Стартануть поток
		/// </summary>
		public void Start()
		{
			_thread = new Thread(WriterThread);
			_thread.Start();
		}

		/// <summary>
		/// Метод для формирования запроса.
		/// </summary>
		/// <param name="items">Перечень объектов запрашиваемых.</param>
		/// <param name="followLinks">Выборка зависимостей.</param>
		/// <param name="waitComplete">Ожидать завершения операции.</param>
		/// <param name="action">Действие выполняемое по завершению операции.</param>
		/// <returns>Возращает запрос к базе данных.</returns>
		internal ItemReaderRequest RequestItems(ItemInstance[] items, ItemReaderRequestFollowLinks[] followLinks, bool waitComplete, Action<ItemReaderRequest> action)
		{
			// формирую запрос к бд
			var request = new ItemReaderRequest(items, followLinks);

			request.PostAction = action;
			if (waitComplete)
			{
				request.FirstStageCompletedEvent = new AutoResetEvent(false);
			}

			this.AddAction(new StoreAction(StoreActionType.ReadItems, request));
			_threadEvent.Set();
			return request;
		}

		/// <summary>
		/// Returns null when the item is already initialized, so callers must skip it.
		/// </summary>
		protected AlvaVio.Framework.Core.DataModel.Instances.ItemInstance InitLoadedItem(long itemId, Core.DataModel.Types.ItemType itemType)
		{
			var item = _storeService.ProjectInstance.ItemById(itemId, RequestMode.NoRequest);
			if (item.Inited)
				return null;

			item.TypeBase = itemType;
			return item;
		}

		/// <summary>
		/// Запись транзакции
		/// </summary>
		/// <param name="transaction">объект транзакции</param>
		public void AddTransaction(TransactionEntry transaction)
		{
			this.AddAction(new StoreAction(StoreActionType.WriteTransaction, transaction));
			// Subscribers are notified as soon as the transaction is queued, before it is written
			// to the database.
			_storeService.InvokeTransactionCommited(transaction);
		}

		private void AddAction(StoreAction storeAction)
		{
			if (LoggingService.Enable)
				AlvaVio.Framework.Core.Services.System.LoggingService.Log("Db {0} \n{1}", storeAction, new StackTrace());
			lock (_actions)
			{
				_actions.Enqueue(storeAction);
			}
		}

		public void MarkRemovedItem(long id)
		{
			lock (_removedItemsInPendingTransaction)
			{
				_removedItemsInPendingTransaction.Add(id);
			}
		}
		public bool IsMarkedAsRemovedItem(long id)
		{
			lock (_removedItemsInPendingTransaction)
			{
				return _removedItemsInPendingTransaction.Contains(id);
			}
		}
	}
}
