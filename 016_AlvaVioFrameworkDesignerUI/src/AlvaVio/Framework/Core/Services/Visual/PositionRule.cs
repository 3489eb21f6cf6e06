namespace AlvaVio.Framework.Core.Services.Visual
{
    /// <summary>
    /// Варианты перемещения сущности
    /// </summary>
    public enum PositionRule
    {
        /// <summary>
        /// Разместить сущность в выбранный слой
        /// </summary>
        Place = 0,
        /// <summary>
        /// Поменять местами
        /// </summary>
        Exchange = 1,
        /// <summary>
        /// Запретить перемещение
        /// </summary>
        Deny = 2,
        /// <summary>
        /// Вставить в выбранный слой
        /// </summary>
        Insert = 3,
    }
}
