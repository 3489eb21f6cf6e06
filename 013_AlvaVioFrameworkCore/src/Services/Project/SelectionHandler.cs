namespace AlvaVio.Framework.Core.Services.Project
{
    using AlvaVio.Framework.Core.DataModel.Instances;

    /// <summary>
    /// Делегат, описывающий обработчик события изменения выделения в проекте.
    /// </summary>
    /// <param name="inst">Проект.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void SelectionHandler(ProjectInstance inst, SelectionChangeEvents e);
}
