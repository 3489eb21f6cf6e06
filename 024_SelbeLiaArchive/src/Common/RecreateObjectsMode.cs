using AlvaVio.Library;



namespace SelbeLia.Archive.Common

{

    /// <summary>
    /// Перечень режимов с которыми следует обрабатывать объекты
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<RecreateObjectsMode>))]
    public enum RecreateObjectsMode

    {

        /// <summary>
        /// Создавать не существующие
        /// </summary>
        [MyDisplayName("Создавать не существующие")]
        CreateNew,



        /// <summary>
        /// Пересоздавать отличающиеся
        /// </summary>
        [MyDisplayName("Пересоздавать отличающиеся")]
        ReCreateDifferent,



        /// <summary>
        /// Не создавать
        /// </summary>
        [MyDisplayName("Не создавать")]
        NotCreate,

    }

}
