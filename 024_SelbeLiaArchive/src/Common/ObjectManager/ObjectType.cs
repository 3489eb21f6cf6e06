namespace SelbeLia.Archive.Common.ObjectManager

{
    /// <summary>
    /// Тип БД объекта, затрагиваемого или сравнимого архиватором
    /// </summary>
    public enum ObjectType

    {

        /// <summary>
        /// Неопределенный
        /// </summary>
        Unknown,



        /// <summary>
        /// Таблица
        /// </summary>
        Table,



        /// <summary>
        /// Хранимая процедура
        /// </summary>
        StoredProcedure,

    }

}
