using AlvaVio.Library;



namespace SelbeLia.Archive.Data.Persistence

{

    /// <summary>
    /// Режимы записи усреднений
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(LocalizedEnumConverter<DataArchiveWriteMode>))]
    [System.Serializable]
    public enum DataArchiveWriteMode

    {

        /// <summary>
        /// Только изменения
        /// </summary>
        [MyDisplayName("Только изменения")]
        OnlyChanges,



        /// <summary>
        /// Периодический
        /// </summary>
        [MyDisplayName("Периодический")]
        Periodical,



        /// <summary>
        /// Все значения
        /// </summary>
        [MyDisplayName("Все значения")]
        AllValues,



        /// <summary>
        /// В архив значения для усреднения не пишутся
        /// </summary>
        None,

    }

}
