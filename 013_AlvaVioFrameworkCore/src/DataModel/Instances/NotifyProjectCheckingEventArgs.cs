namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Делегат, описывающий обработчик события проверки целостности структуры хранилища.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void NotifyProjectCheckingEventHandler(InstanceBase sender, AlvaVio.Framework.Core.DataModel.Instances.Events.NotifyProjectCheckingEventArgs e);
}
