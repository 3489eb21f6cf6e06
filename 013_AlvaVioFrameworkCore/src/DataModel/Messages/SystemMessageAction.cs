using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace AlvaVio.Framework.Core.DataModel.Messages
{
    /// <summary>
    /// Действие сообщения системы: кнопка в окне сообщений, доступная, пока canDo разрешает
    /// </summary>
    public class SystemMessageAction : INotifyPropertyChanged
    {
        private readonly SystemMessage _message;
        private readonly Action<SystemMessage> _action;
        private readonly Func<SystemMessage, bool> _canDo;

        public SystemMessageAction(string name, SystemMessage message, Action<SystemMessage> action, Func<SystemMessage, bool> canDo = null)
        {
            Name = name;
            _message = message;
            _action = action;
            _canDo = canDo;
        }

        /// <summary>
        /// Надпись кнопки; она же код действия в коллекции сообщения
        /// </summary>
        public string Name { get; private set; }

        public string Code
        {
            get { return Name; }
        }

        /// <summary>
        /// Можно ли выполнить действие кнопкой
        /// </summary>
        public bool CanDoButtonAction
        {
            get { return _canDo == null || _canDo(_message); }
        }

        public void ExecAction()
        {
            _action?.Invoke(_message);
        }

        /// <summary>
        /// Сообщает кнопке, что доступность действия надо прочитать заново
        /// </summary>
        public void NotifyCanDoButtonAction()
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CanDoButtonAction"));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Действия сообщения по коду
    /// </summary>
    public class SystemMessageActionCollection : KeyedCollection<string, SystemMessageAction>
    {
        protected override string GetKeyForItem(SystemMessageAction item)
        {
            return item.Code;
        }
    }
}
