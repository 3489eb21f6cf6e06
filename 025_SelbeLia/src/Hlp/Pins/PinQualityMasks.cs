namespace SelbeLia.Hlp.Pins
{
    /// <summary>
    /// Маски битов контакта
    /// </summary>
    public enum PinQualityMasks : ushort
    {
        /// <summary>
        /// Биты в OpcQuality
        /// </summary>
        OpcQualityBits = 0xFC,
        /// <summary>
        /// Biты нижней границы в OpcQuality
        /// </summary>
        LimitBits = 0x03,
        /// <summary>
        /// MS-биты в OpcQuality
        /// </summary>
        MSQualityBits = 0xFF00,
        /// <summary>
        /// MS-биты состояния вFlags
        /// </summary>
        MSFlagsBits = 0xE000,
        /// <summary>
        /// MS-биты ограничения в Limits
        /// </summary>
        MSLimitsBits = 0x1F00
    }
}
