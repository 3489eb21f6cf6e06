using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// Трассировка: Расчетный узел
    /// </summary>
    public class CalcPoint
    {
        /// <summary>
        /// Тип пересечения с целью
        /// </summary>
        public InterType IntersectionPoint;

        /// <summary>
        /// Точка растаскивания 1
        /// </summary>
        public Point Disperse1;

        /// <summary>
        /// Точка растаскивания 2
        /// </summary>
        public Point Disperse2;

        /// <summary>
        /// Точка
        /// </summary>
        public Point Point;

        /// <summary>
        /// Дополнительные отклонение в цене пути
        /// </summary>
        public int AddPrice;
    }
}
