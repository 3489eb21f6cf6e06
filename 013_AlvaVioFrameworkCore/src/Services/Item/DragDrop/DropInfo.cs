using System;
using System.Collections.Generic;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.Services.Base;

namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    /// <summary>
    /// A command offered to the user on drop, together with its parameter and the service that will
    /// execute it.
    /// </summary>
    public class DropCommand
    {
        public Command Command;
        public object Parameter;
        public ServiceBase Processor;
    }

    /// <summary>
    /// Инкапсулирует информацию о сбрасываемом элементе
    /// </summary>
    public class DragEventArgs : EventArgs
    {
        private List<DropCommand> _commands;

        /// <summary>
        /// Сбрасываемые элементы
        /// </summary>
        public ItemInstance[] Data { get; set; }

        /// <summary>
        /// Эффекты, которые можно применить к сбрасываемым элементам
        /// </summary>
        public DragDropEffects Effects;

        /// <summary>
        /// Представление, находящиеся прямо под курсором в контексте, для которого вызван обработчик
        /// </summary>
        public VisualInstance InstanceDirectlyUnderMouse { get; set; }

        /// <summary>
        /// Created on first read, so handlers can add to it without checking for null.
        /// </summary>
        public List<DropCommand> Commands
        {
            get
            {
                if (_commands == null)
                    _commands = new List<DropCommand>();
                return _commands;
            }
        }

        /// <summary>
        /// Элемент, который рассматривается как целевой для сбрасывания
        /// </summary>
        public ItemInstance Item;

        /// <summary>
        /// Handlers may call this to get or create the target item.
        /// </summary>
        public Func<ItemInstance> GetOrCreateConditionalItem;
    }
}
