namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Делегат, описывающий обработчик события перетаскивания узла.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void DragEventHandler(InstanceBase sender, DragEventArgs e);

    /// <summary>
    /// Делегат, описывающий обработчик события перенесения узла.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void DropEventHandler(InstanceBase sender, DragEventArgs e);

}
