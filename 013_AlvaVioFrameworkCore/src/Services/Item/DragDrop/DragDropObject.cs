using System;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    [Serializable]
    public class DragDropObject : IDisposable
    {
        /// <summary>
        /// Данные, сбрасываемые на панель проекта (обычно список выделенных элементов)
        /// </summary>
        public ItemInstance[] Context { get; set; }

        /// <summary>
        /// Документ, в котором начато сбрасывание
        /// </summary>
        public VisualInstance ActiveDocument { get; set; }

        public VisualInstance Original { get; set; }

        public Func<ItemInstance> GetOrCreateConditionalItem { get; set; }

        /// <summary>
        /// Clears every reference so the object no longer holds items, documents or the callback
        /// after the drag.
        /// </summary>
        public void Dispose()
        {
            GetOrCreateConditionalItem = null;

            Context = null;
            Original = null;
            ActiveDocument = null;
        }
    }
}
