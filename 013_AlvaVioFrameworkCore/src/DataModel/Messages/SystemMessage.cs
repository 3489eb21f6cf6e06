using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Properties;

namespace AlvaVio.Framework.Core.DataModel.Messages
{
    /// <summary>
    /// Сообщение системы (ошибка компиляции, предупреждение ...) для окна сообщений
    /// </summary>
    public class SystemMessage : INotifyPropertyChanged, IDisposable
    {
        public SystemMessage()
        {
            Time = DateTime.Now;
            Type = MessageType.System;
        }

        public DateTime Time { get; set; }

        public MessageType Type { get; set; }

        /// <summary>
        /// Элемент, к которому относится сообщение
        /// </summary>
        public object Source { get; set; }

        public object SourceCondition { get; set; }

        public string SourceName { get; set; }

        private string _message;

        public virtual string Message { get { return GetMessage(); } set { _message = value; } }

        /// <summary>
        /// Текст сообщения; наследник может вычислять его при каждом чтении
        /// </summary>
        protected virtual string GetMessage()
        {
            return _message;
        }

        public string Description { get; set; }

        /// <summary>
        /// Показать окно сообщений при добавлении
        /// </summary>
        public bool ShowWindowOnAdd { get; set; }

        /// <summary>
        /// Ошибка компиляции, по которой создано сообщение
        /// </summary>
        public CompileError Error { get; set; }

        /// <summary>
        /// Сообщение об ошибке компиляции; источником становится ближайший владелец элемента ошибки типа sourceItemTypeName
        /// </summary>
        public static SystemMessage GetMessage(CompileError error, string sourceItemTypeName)
        {
            var item = error.Tag as ItemInstance;
            var source = item;
            var sourceType = item != null ? TypesManager.Instance.TryGetType(TypeKind.Item, sourceItemTypeName) : null;
            while (source != null && sourceType != null && !source.ItemType.Is(sourceType))
                source = source.Parent;
            source = source ?? item;
            return new SystemMessage
            {
                Type = MessageType.Error,
                Error = error,
                Source = (object)source ?? error.Tag,
                SourceName = source != null ? source.FullName : error.Module,
                Message = error.ErrorMessage,
                Description = error.ToString()
            };
        }

        public string GetFullDescription()
        {
            return string.Format(Resources.SystemMessage_GetFullDescription__2____0_______Источник___1_______Детали___3_,
                Message, SourceName, Type == MessageType.System ? Resources.SystemMessage_GetFullDescription_ : Type.ToString(), Description);
        }

        /// <summary>
        /// Время последнего появления сообщения (повторное сообщение обновляет его)
        /// </summary>
        public DateTime ActivateTime { get; set; }

        private readonly SystemMessageActionCollection _actions = new SystemMessageActionCollection();

        /// <summary>
        /// Действия сообщения (кнопки окна сообщений), по коду
        /// </summary>
        public SystemMessageActionCollection Actions
        {
            get { return _actions; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Сообщает окну, что текст сообщения надо прочитать заново
        /// </summary>
        public void NotifyMessage()
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs("Message"));
                handler(this, new PropertyChangedEventArgs("Description"));
            }
        }

        /// <summary>
        /// Сообщение убрано из окна сообщений
        /// </summary>
        public virtual void Dispose()
        {
            PropertyChanged = null;
        }

        public override string ToString()
        {
            return Message;
        }
    }
}
