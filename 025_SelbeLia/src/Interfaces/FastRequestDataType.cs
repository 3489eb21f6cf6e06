namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Режимы запроса данных быстрого ФБ.
    /// </summary>
    public enum FastRequestDataType
    {
        /// <summary>
        /// Negative values are special modes; zero is an ordinary update request.
        /// </summary>
        ALWAYS_ENABLE = -2,
        TEST_ENABLE = -1,
        UPDATE_ENABLE = 0,
        ADD_CONSUMER = -3,
        REMOVE_CONSUMER = -4,
        VisualPins = 0x100, Connect = 0x200, Disconnect = 0x400 // флаги запросов визуального ФБ (007 VisualFBBase)
    }
}
