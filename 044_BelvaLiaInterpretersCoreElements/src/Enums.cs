using System.Windows;

namespace BelvaLia.Interpreters.Core.Elements
{
    /// <summary>
    /// Explicit values: Horizontal = 0, Vertical = 1.
    /// </summary>
    public enum RangeElementOrientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    /// <summary>
    /// Режим доступа к серверной переменной
    /// </summary>
    public enum ServerVariableAccessMode
    {
        /// <summary>
        /// Запись
        /// </summary>
        Write = 0x01,
        /// <summary>
        /// Чтение
        /// </summary>
        Read = 0x02,
        /// <summary>
        /// Чтение и запись
        /// </summary>
        Both = 0x03,
    }

    /// <summary>
    /// Способ мозаичного отображения изображения
    /// </summary>
    public enum TileType
    {
        /// <summary>
        /// Изображение отображается согласно указанным параметрам
        /// </summary>
        No = 0,
        /// <summary>
        /// Изображение отображается мозаикой
        /// </summary>
        Tile = 1,
        /// <summary>
        /// Изображение масштабируется, так чтобы заполнить границы элемента
        /// </summary>
        Fill = 2,
        /// <summary>
        /// Изображение выравнивается по центру
        /// </summary>
        Center = 3,
    }

    /// <summary>
    /// Explicit values keep NonZero = 0 and EvenOdd = 1 regardless of member order.
    /// </summary>
    public enum FillRule
    {
        NonZero = 0,
        EvenOdd = 1,
    }
}
