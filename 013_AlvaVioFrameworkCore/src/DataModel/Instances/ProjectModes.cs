namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Режим работы проекта.
    /// </summary>
    public enum ProjectModes
    {
        /// <summary>
        /// Проект остановлен.
        /// </summary>
        Stop,

        /// <summary>
        /// Проект запущен.
        /// </summary>
        Start
    }
}
