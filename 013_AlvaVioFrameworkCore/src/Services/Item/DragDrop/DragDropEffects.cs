namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    using global::System;
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Делегат, описывающий обработчик события перенесения узла вдоль иерархии.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void ChildDragOverEventHandler(InstanceBase sender,
        DragEventArgs e);

    /// <summary>
    /// Перечисление описывает данные переноса узла.
    /// </summary>
    [Flags]
    public enum DragDropEffects
    {
        /// <summary>
        /// Данные не извлекаются, а перемещаются.
        /// </summary>
        None = 0,

        /// <summary>
        /// Данные извлекаются из данных.
        /// </summary>
        Copy = 1,

        /// <summary>
        /// Данные перемещаются в данные, при неудачном перемещении данные удаляются.
        /// </summary>
        Move = 2,

        /// <summary>
        /// В данные делается ссылка на данные, источник переноса.
        /// </summary>
        Link = 4
    }
}
