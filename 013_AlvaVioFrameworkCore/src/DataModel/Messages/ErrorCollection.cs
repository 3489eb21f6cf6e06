using System;
using System.Collections.ObjectModel;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Messages
{
    /// <summary>
    /// Сообщения компиляции и проверки (ошибки и предупреждения), наблюдаемый список для окна сообщений
    /// </summary>
    public class ErrorCollection : ObservableCollection<SystemMessage>
    {
        /// <summary>
        /// Сообщение типа type об элементе item; источником становится ближайший владелец типа sourceItemTypeName
        /// </summary>
        public SystemMessage AddError(string message, ItemInstance item, MessageType type, string sourceItemTypeName)
        {
            var msg = SystemMessage.GetMessage(new CompileError(message) { Tag = item }, sourceItemTypeName);
            msg.Type = type;
            Add(msg);
            return msg;
        }

        /// <summary>
        /// Ошибка по исключению, возникшему при обработке элемента item
        /// </summary>
        public SystemMessage AddError(Exception ex, ItemInstance item)
        {
            var msg = SystemMessage.GetMessage(new CompileError(ex.Message) { Tag = item }, item != null ? item.ItemType.TypeName : null);
            msg.Description = ex.ToString();
            Add(msg);
            return msg;
        }
    }
}
