using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AlvaVio.Framework.Core.Common;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.History;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Persistance;
using AlvaVio.Framework.Core.Services.Project.UndoRedo.Transactions;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;

namespace AlvaVio.Framework.Core.Services.Project.UndoRedo
{
	/// <summary>
	/// Конфигурация менеджера действий
	/// </summary>
	[SerializationType(SerializationType.Xml, typeof(PersistActionManagerConfig))]
	public class ActionManagerConfig : ServiceBaseConfig
	{
	}

	/// <summary>
	/// Менеджер действий проекта: записывает изменения проекта (через ProjectListener) в транзакции
	/// и историю, выполняет откат и повтор.
	/// </summary>
	[ServiceDefinition(typeof(ActionManagerConfig))]
	public class ActionManager : ProjectService, IDisposable
	{
		private readonly Stack<Transaction> _transactions = new Stack<Transaction>();
		private IActionHistory _history;
		private ProjectListener _listener;

		public event NotifyActionEventEventHandler NotifyActionEvent;

		public event EventHandler CollectionChanged;

		public ExecutionContext ExecutionContext { get; private set; }

		/// <summary>
		/// История действий; null выключает запись истории
		/// </summary>
		public IActionHistory History
		{
			get { return _history; }
			set
			{
				if (_history != null)
					_history.CollectionChanged -= HistoryCollectionChanged;
				_history = value;
				if (_history != null)
				{
					_history.Context = ExecutionContext;
					_history.CollectionChanged += HistoryCollectionChanged;
				}
			}
		}

		public int HistoryMaxSize
		{
			get { return _history != null ? _history.HistoryMaxSize : 0; }
			set { if (_history != null) _history.HistoryMaxSize = value; }
		}

		/// <summary>
		/// Выполняется откат или повтор действия
		/// </summary>
		public bool ActionIsExecuting
		{
			get { return ExecutingAction != null; }
		}

		public IAction ExecutingAction { get; private set; }

		/// <summary>
		/// Разрешить изменения проекта во время отката (они не записываются)
		/// </summary>
		public bool AllowProjectChangeEventInAction { get; set; }

		/// <summary>
		/// Открытая (записывающая) транзакция
		/// </summary>
		public ITransaction RecordingTransaction
		{
			get { return _transactions.Count > 0 ? _transactions.Peek() : null; }
		}

		/// <summary>
		/// У записываемых действий уже есть описание (название дает внешняя транзакция)
		/// </summary>
		public bool RecordingTransDescriptionAssigned
		{
			get { return _transactions.Any(transaction => transaction.AccumulatingAction.DescriptionAssigned); }
		}

		public bool CanUndo
		{
			get { return _history != null && _history.CanMoveBack; }
		}

		public bool CanRedo
		{
			get { return _history != null && _history.CanMoveForward; }
		}

		/// <summary>
		/// Команды отмены и повтора (CommonCommands.UndoCommand, RedoCommand); отмена сначала закрывает
		/// открытые транзакции
		/// </summary>
		public override object ExecuteCommand(string command, object commandParameter)
		{
			if (command == CommonCommands.UndoCommand)
				Undo(true);
			else if (command == CommonCommands.RedoCommand)
				Redo();
			return base.ExecuteCommand(command, commandParameter);
		}

		public override bool CanExecuteCommand(string command, object commandParameter)
		{
			if (command == CommonCommands.UndoCommand)
				return CanUndo;
			if (command == CommonCommands.RedoCommand)
				return CanRedo;
			return base.CanExecuteCommand(command, commandParameter);
		}

		protected override void OnInstanceAttached()
		{
			ExecutionContext = new ExecutionContext(ProjectInstance);
			History = new SimpleHistory();
			_listener = new ProjectListener(this, ProjectInstance);
		}

		public Transaction CreateTransaction(string name)
		{
			return Transaction.Create(this, name);
		}

		/// <summary>
		/// Транзакция действия пользователя (requestUserConfirmation): вложенная в открытую транзакцию,
		/// входит в нее (один шаг отмены); открытую транзакцию не закрывает
		/// </summary>
		public Transaction CreateTransaction(string name, bool requestUserConfirmation)
		{
			return Transaction.Create(this, name);
		}

		public Transaction CreateTransaction(string name, TransactionOptions options)
		{
			return Transaction.Create(this, name, options);
		}

		public void OpenTransaction(Transaction transaction)
		{
			_transactions.Push(transaction);
		}

		/// <summary>
		/// Закрывает открытую транзакцию: ее действия переходят во внешнюю транзакцию или в историю
		/// (InsertToHistory - в историю и при открытой внешней транзакции)
		/// </summary>
		public void CommitTransaction(bool recordActions)
		{
			var transaction = _transactions.Pop();
			var action = transaction.AccumulatingAction;
			if (!recordActions || action.Count == 0)
				return;
			if (_transactions.Count > 0 && (transaction.Options & TransactionOptions.InsertToHistory) == 0)
				_transactions.Peek().AccumulatingAction.Add(action);
			else if ((transaction.Options & TransactionOptions.CombineLast) != 0 && _history != null && _history.CanMoveBack && !_history.CanMoveForward)
			{
				// CombineLast: действия входят в последний шаг истории, одна отмена откатывает оба
				_history.NextUndoAction.Add(action);
				InvokeNotifyActionEvent(NotifyActionEventType.NewAction, action);
			}
			else
				AppendToHistory(action);
		}

		/// <summary>
		/// Отменяет открытую транзакцию: ее действия откатываются
		/// </summary>
		public void RollBackTransaction()
		{
			var transaction = _transactions.Pop();
			RunAction(transaction.AccumulatingAction, action => action.UnExecute(ExecutionContext));
		}

		/// <summary>
		/// Записывает действие в открытую транзакцию или в историю
		/// </summary>
		/// <param name="action">действие</param>
		/// <param name="mergeWithPrevious">разрешить объединение с предыдущим действием</param>
		/// <param name="noTransaction">записать прямо в историю, минуя открытую транзакцию</param>
		public void RecordAction(IAction action, bool mergeWithPrevious = false, bool noTransaction = false)
		{
			if (ActionIsExecuting)
				return;
			if (mergeWithPrevious)
				action.AllowToMergeWithPrevious = true;
			if (_transactions.Count > 0 && !noTransaction)
			{
				var accumulating = _transactions.Peek().AccumulatingAction;
				var last = accumulating.LastOrDefault();
				if (last == null || !action.AllowToMergeWithPrevious || !last.TryToMerge(ExecutionContext, action))
					accumulating.Add(action);
				return;
			}
			AppendToHistory(action as IMultiAction ?? new MultiAction(action));
		}

		private void AppendToHistory(IMultiAction action)
		{
			if (_history == null)
				return;
			if (_history.AppendAction(action))
				InvokeNotifyActionEvent(NotifyActionEventType.NewAction, action);
		}

		/// <summary>
		/// Откат последнего действия истории
		/// </summary>
		/// <param name="commitRecording">сначала закрыть открытые транзакции</param>
		public void Undo(bool commitRecording)
		{
			if (commitRecording)
				while (_transactions.Count > 0)
					_transactions.Peek().Commit();
			if (!CanUndo)
				return;
			bool success = false;
			IMultiAction done = null;
			RunAction(_history.NextUndoAction, action => done = _history.MoveBack(out success));
			if (success)
				InvokeNotifyActionEvent(NotifyActionEventType.Undo, done);
		}

		/// <summary>
		/// Повтор отмененного действия
		/// </summary>
		public void Redo()
		{
			if (!CanRedo)
				return;
			bool success = false;
			IMultiAction done = null;
			RunAction(_history.NextRedoAction, action => done = _history.MoveForward(out success));
			if (success)
				InvokeNotifyActionEvent(NotifyActionEventType.Redo, done);
		}

		private void RunAction(IAction action, Action<IAction> run)
		{
			ExecutionContext.Init();
			ExecutingAction = action;
			bool success = false;
			try
			{
				run(action);
				success = true;
			}
			finally
			{
				ExecutingAction = null;
				ExecutionContext.InvokeActionDone(success);
			}
		}

		/// <summary>
		/// Вызывает подписчиков окончания действия (AfterActionDone контекста выполнения)
		/// </summary>
		public void FireAfterActionDone()
		{
			ExecutionContext.InvokeAfterActionDone(true);
		}

		private void HistoryCollectionChanged(object sender, EventArgs e)
		{
			CollectionChanged?.Invoke(this, e);
		}

		private void InvokeNotifyActionEvent(NotifyActionEventType type, IMultiAction action)
		{
			NotifyActionEvent?.Invoke(this, new NotifyActionEventEventArgs(type, action));
		}

		/// <summary>
		/// Перечень элементов для названия действия
		/// </summary>
		public static string GetElementsString(IEnumerable items)
		{
			return items == null ? string.Empty : CollectionUtils.GetArrayString(items);
		}

		public static string GetElementsString(ItemInstance item)
		{
			return item == null ? string.Empty : item.ToString();
		}

		/// <summary>
		/// Название действия над элементом
		/// </summary>
		public static string ComposeActionName(string action, ItemInstance item)
		{
			return item == null ? action : string.Format("{0}: {1}", action, item.FullName);
		}

		public void Dispose()
		{
			_transactions.Clear();
			History = null;
			ExecutionContext?.Dispose();
		}
	}
}
