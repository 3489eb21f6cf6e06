namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Делегат, описывающий обработчик события перенесения узла в данные источника
    /// перетаскивания.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void DragOveredEventHandler(InstanceBase sender, DragEventArgs e);
}
