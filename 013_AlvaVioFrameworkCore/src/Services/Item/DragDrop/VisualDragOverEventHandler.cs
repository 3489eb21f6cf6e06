namespace AlvaVio.Framework.Core.Services.Item.DragDrop
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Делегат, описывающий обработчик события перенесения узла в данные.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void VisualDragOverEventHandler(InstanceBase sender, DragEventArgs e);

}
