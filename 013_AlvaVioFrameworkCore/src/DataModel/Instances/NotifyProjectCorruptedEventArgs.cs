namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Делегат, описывающий обработчик события обнаружения испорченного объекта при
    /// проверке целостности структуры проекта.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void NotifyProjectCorruptedEventHandler(InstanceBase sender, AlvaVio.Framework.Core.DataModel.Instances.Events.NotifyProjectCorruptedEventArgs e);
}
