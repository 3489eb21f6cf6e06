namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Делегат, описывающий обработчик события возникновения различных событий проекта.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void NotifyProjectEventHandler(InstanceBase sender,
        NotifyProjectEventEventArgs e);
}
