namespace SelbeLia.Types
{
    /// <summary>
    /// Направление доступа переменной.
    /// </summary>
    public enum AccessTypes
    {
        /// <summary>
        /// Explicit values keep the stored numbers stable if members are reordered.
        /// </summary>
        Input  = 0,
        Output = 1,
        InOut  = 2,
        Constant = 3,
        /// <summary>
        /// Чтение и запись канала протокола (каналы IEC 61850).
        /// </summary>
        MasterDALD_ReadWrite = 4,
        /// <summary>
        /// Участие в чтении: такой доступ не заменяется доступом по умолчанию при вставке.
        /// </summary>
        ReadParticipation = 5,
    }
}
