using System.Collections.Generic;
using System.Windows;

namespace AlvaVio.Framework.Designer.UI.Services
{
    /// <summary>
    /// Трассировка: Маршрут
    /// </summary>
    public class Route
    {
        /// <summary>
        /// Оценочная цена расчитанного пути
        /// </summary>
        public double Price;

        /// <summary>
        /// Список соединенных узлов
        /// </summary>
        public List<CalcPoint> Points;
    }
}
