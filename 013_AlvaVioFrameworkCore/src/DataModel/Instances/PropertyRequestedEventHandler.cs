namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// Перечисление описывает режим запроса на чтение свойства.
    /// </summary>
    public enum PropertyDefAttribute
    {
        /// <summary>
        /// Значение.
        /// </summary>
        Value,

        /// <summary>
        /// Минимальное значение из диапазона допустимых значений свойства.
        /// </summary>
        MinValue,

        /// <summary>
        /// Максимальное значение из диапазона допустимых значений свойства.
        /// </summary>
        MaxValue,

        /// <summary>
        /// Является ли свойство свойством только чтение.
        /// </summary>
        IsReadOnly,

        /// <summary>
        /// Является ли свойство локализуемым.
        /// </summary>
        Localizable,
        /// <summary>
        /// Значение, хранимое в самом экземпляре (без значения по умолчанию).
        /// </summary>
        OwnInstance
    }


    /// <summary>
    /// Делегат, описывающий обработчик события запроса чтения значения свойства объекта.
    /// Управляет адресным пространством свойств объекта.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void PropertyRequestedEventHandler(ItemInstance sender,
        PropertyRequestedEventArgs e);
}
