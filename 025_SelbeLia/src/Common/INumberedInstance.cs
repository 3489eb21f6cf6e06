using SelbeLia.Hlp;
using AlvaVio.Library;

namespace SelbeLia.Common
{
    /// <summary>
    /// Интерфейс для работы с нумерованными простыми серверными объектами для которых берутся уникальные номера у сервера
    /// </summary>
    public interface INumberedInstance
    {
        /// <summary>
        /// Свойство для доступа к текущему номеру
        /// </summary>
        int Number { get; set; }

        /// <summary>
        /// Тип данного объекта
        /// </summary>
        int ModuleType { get; }

        /// <summary>
        /// Для использования через Remote удаленного сервера. Число задействованных номеров для данного типа(размерность массива id).
        /// </summary>
        int Dimension { get; }

        /// <summary>
        /// Максимальное число объектов данного типа, которые можно подключить через сеть, и с которыми можно работать
        /// </summary>
        int MaxNumber { get; }

        /// <summary>
        /// Минимальное число объектов данного типа, с которыми возможно работать через сеть
        /// </summary>
        int MinNumber { get; }
    }
}
