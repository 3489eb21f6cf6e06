namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Делегат, описывающий обработчик события после завершение операции перетаскивания
    /// с объекта.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void PostDropEventHandler(InstanceBase sender, DragEventArgs e);
}
