namespace SelbeLia.View.Generators.Html5.Adapter
{
    /// <summary>
    ///     Struct to use when we need to know that particular value belongs to some enum-type
    /// </summary>
    public struct TypedValueStruct
    {
        /// <summary>
        ///     Enum-type name
        /// </summary>
        public string typeName;

        /// <summary>
        ///     String value from this enum-type
        /// </summary>
        public string value;
    }
}
