using AlvaVio.Library;

using SelbeLia.Hlp;



namespace SelbeLia.Archive.Data.Aggregates

{

    /// <summary>
    /// Режимы интегрирования данных
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<IntegrationMode>))]
    [System.Serializable]
    public enum IntegrationMode

    {

        /// <summary>
        /// Интегрировать до
        /// </summary>
        [MyDisplayName("Интегрировать до")]
        IntegrateBefore,



        /// <summary>
        /// Интегрировать после
        /// </summary>
        [MyDisplayName("Интегрировать после")]
        IntegrateAfter,



        /// <summary>
        /// Интегрировать весь
        /// </summary>
        [MyDisplayName("Интегрировать весь")]
        IntegrateAll,



        /// <summary>
        /// Не интегрировать
        /// </summary>
        [MyDisplayName("Не интегрировать")]
        IntegrateNothing,

    }



    /// <summary>
    /// Режимы игнорирования значений seBad
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<IgnoreValues>))]
    [System.Serializable]
    public enum IgnoreValues

    {

        /// <summary>
        /// Да
        /// </summary>
        [MyDisplayName("Да")]
        Yes,



        /// <summary>
        /// Нет
        /// </summary>
        [MyDisplayName("Нет")]
        No,

    }



    /// <summary>
    /// Методы численного интегрирования
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<NumericalIntegrationMethod>))]
    [System.Serializable]
    public enum NumericalIntegrationMethod

    {

        /// <summary>
        /// Метод левых прямоугольников
        /// </summary>
        [MyDisplayName("Метод левых прямоугольников")]
        LeftRectangle,



        /// <summary>
        /// Метод трапеций
        /// </summary>
        [MyDisplayName("Метод трапеций")]
        Trapezium,

    }



    /// <summary>
    /// Типы используемых результирующих значений качества
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<ResultQualityType>))]
    [System.Serializable]
    public enum ResultQualityType

    {

        /// <summary>
        /// Good
        /// </summary>
        [MyDisplayName("Good")]
        Good,



        /// <summary>
        /// Uncertain
        /// </summary>
        [MyDisplayName("Uncertain")]
        Uncertain,



        /// <summary>
        /// Bad
        /// </summary>
        [MyDisplayName("Bad")]
        Bad,



        /// <summary>
        /// Наследовать
        /// </summary>
        [MyDisplayName("Наследовать")]
        Inheritance

    }

}
