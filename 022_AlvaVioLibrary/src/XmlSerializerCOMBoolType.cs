namespace AlvaVio.Library
{
    /// <summary>
    /// Перечисление типов значений для xml-сериализации COMBool атрибута
    /// </summary>
    public enum XmlSerializerCOMBoolType
    {
        /// <summary>
        /// Null is zero, so an unset field means no COMBool value rather than false.
        /// </summary>
        Null,
        F,
        T
    }
}
