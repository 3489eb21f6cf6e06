namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Событие, генерируемое при изменении внутренней структуры данных хранилища.
    /// Аргумент <paramref name="e"/> содержит ссылку на объект (в текущей реализации
    /// <see cref="InstanceBase"/>), состояние которого изменилось.
    /// </summary>
    /// <param name="sender">Объект, вызывающий данное событие.</param>
    /// <param name="e">Аргумент события</param>
    public delegate void NotifyStoreEventHandler(object sender, AlvaVio.Framework.Core.DataModel.Instances.Events.NotifyStoreEventEventArgs e);
}
