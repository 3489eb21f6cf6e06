namespace AlvaVio.Framework.ProjectEditorStarter
{
    /// <summary>
    /// Виды градиентов
    /// </summary>
    public enum GradientType
    {
        /// <summary>
        /// Отсутствует 
        /// </summary>
        Solid,

        /// <summary>
        /// Верх
        /// </summary>
        TopGradient,

        /// <summary>
        /// Лево
        /// </summary>
        LeftGradient,

        /// <summary>
        /// Низ
        /// </summary>
        BottomGradient,

        /// <summary>
        /// Право
        /// </summary>
        RightGradient,

        /// <summary>
        /// Вверх/Лево
        /// </summary>
        TopLeftGradient,

        /// <summary>
        /// Вверх/Право
        /// </summary>
        TopRightGradient,

        /// <summary>
        /// Низ/Лево
        /// </summary>
        BottomLeftGradient,

        /// <summary>
        /// Низ/Право
        /// </summary>
        BottomRightGradient,

        /// <summary>
        /// Радиальный
        /// </summary>
        RadialGradient
    }
}
