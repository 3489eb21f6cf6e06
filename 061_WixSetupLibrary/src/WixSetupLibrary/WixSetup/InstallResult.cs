namespace WixSetupLibrary.WixSetup
{
    public static class InstallResult
    {
        /// <summary>
        /// Process-wide mutable status, Empty until something sets it.
        /// </summary>
        public static InstalStatusEnum InstalStatus = InstalStatusEnum.Empty;

        public enum InstalStatusEnum
        {
            /// <summary>
            /// Все хорошо, мы пошли дальше
            /// </summary>
            OK = 0,
            /// <summary>
            /// Ошибка, автоматическое действие невозможно или они проигнорировали
            /// </summary>
            Error = 1,
            /// <summary>
            /// Прервал установку
            /// Может быть когда они нажимают на кнопку "отмена" в процессоне установки
            /// </summary>
            Abort = 2,
            /// <summary>
            /// Без статуса
            /// </summary>
            Empty = 3,
            /// <summary>
            /// Ошибка, идёт в комбинации с Error 
            /// </summary>
            ErrorAdditional = 4,
        }
    }
}
