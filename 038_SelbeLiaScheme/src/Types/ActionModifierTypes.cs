namespace SelbeLia.Scheme.Types
{
    /// <summary>
    /// Определяет ЯП который создается, чтобы запустить программу определенным образом. Вынесено из-за того, что N/P1 в дескрипторе в два раза больше символов чем N/P1 в свойстве которое помещается в блок
    /// По умолчанию всегда определяется по первому символу (N или P1)
    /// </summary>
    public enum ActionModifierTypes
    {
        /// <summary>
        /// The value is taken from the first character of the text, so N maps to 0 and P1 to 1.
        /// </summary>
        N = 0,
        P1
    }
}
