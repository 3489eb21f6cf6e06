namespace AlvaVio.Library.Persistence
{
    /// <summary>
    /// Способ хранения настроек класса (SerializationTypeAttribute).
    /// </summary>
    public enum SerializationType
    {
        /// <summary>
        /// Настройки хранятся в XML в виде persist-класса (PersistClassType, без него - сам класс).
        /// </summary>
        Xml,

        /// <summary>
        /// Объект ([Serializable]) хранится целиком двоичной сериализацией (BinaryPersistStreamWorker).
        /// </summary>
        Binary
    }
}
