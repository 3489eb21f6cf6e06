using AlvaVio.Framework.Core.Services.Item.DragDrop;

namespace AlvaVio.Framework.UI.Services.Visual.DragDrop
{
    /// <summary>
    /// Аргументы для обработки события VisualDropEventArgs.
    /// </summary>
    public class VisualDropEventArgs: VisualDragEventArgs
    {
        /// <summary>
        /// Command that carries out the drop.
        /// </summary>
        public DropCommand Command;
    }
}
