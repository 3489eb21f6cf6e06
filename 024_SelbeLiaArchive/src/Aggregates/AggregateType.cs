using AlvaVio.Library;



namespace SelbeLia.Archive.Aggregates

{

    /// <summary>
    /// Тип обработки значений
    /// </summary>
    [System.Serializable]
    public enum AggregateType

    {

        /// <summary>
        /// Последнее значение
        /// </summary>
        [MyDisplayName("Последнее значение")]
        LastValue,



        /// <summary>
        /// Первое значение
        /// </summary>
        [MyDisplayName("Первое значение")]
        FirstValue,



        /// <summary>
        /// Интеграл
        /// </summary>
        [MyDisplayName("Интеграл")]
        Integral,



        /// <summary>
        /// Среднее
        /// </summary>
        [MyDisplayName("Среднее")]
        Average,



        /// <summary>
        /// Интегральное среднее
        /// </summary>
        [MyDisplayName("Интегральное среднее")]
        IntegralAverage,



        /// <summary>
        /// Максимум
        /// </summary>
        [MyDisplayName("Максимум")]
        Max,



        /// <summary>
        /// Минимум
        /// </summary>
        [MyDisplayName("Минимум")]
        Min,



        /// <summary>
        /// Интерполяция
        /// </summary>
        [MyDisplayName("Интерполяция")]
        Interpolation,



        /// <summary>
        /// Точное значение
        /// </summary>
        [MyDisplayName("Точное значение")]
        ExactValue,



        /// <summary>
        /// Количество включений
        /// </summary>
        [MyDisplayName("Количество включений")]
        Count,
        
    }

}
