using AlvaVio.Library;



namespace SelbeLia.Archive.Data.Persistence

{

    /// <summary>
    /// Режимы обработки усреднений
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<DataLayerFilterType>))]
    [System.Serializable]
    public enum DataLayerFilterType

    {

        /// <summary>
        /// Прореживание
        /// </summary>
        [MyDisplayName("Прореживание")]
        Resampling,



        /// <summary>
        /// Интегральное среднее
        /// </summary>
        [MyDisplayName("Интегральное среднее")]
        Integral

    }

}
