namespace Controllers
{
    /// <summary>
    /// Области действия параметров масштабирования входов/выходов.
    /// </summary>
    public enum ModuleScaleScope
    {
        /// <summary>
        /// Нет масштабирования.
        /// </summary>
        NoScale,
        /// <summary>
        /// Масштабирование для модуля.
        /// </summary>
        ModuleScale,
        /// <summary>
        /// Масштабирование для вывода модуля.
        /// </summary>
        ModulePinScale
    }
}
