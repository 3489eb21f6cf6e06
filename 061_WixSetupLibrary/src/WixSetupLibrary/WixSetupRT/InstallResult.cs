/*
 * Holds one process-wide installation status that any code can read or overwrite, with the nested
 * enum giving the allowed return codes as integers 0 to 4.
 */
using Microsoft.Deployment.WindowsInstaller;
namespace WixSetupLibrary.WixSetupRT
{
    /// <summary>
    /// Задачи пользовательской установки
    /// </summary>
    public static class InstallResult
    {
        /// <summary>
        /// Static, mutable and not synchronized, so readers always see the last value assigned
        /// anywhere; it starts as Empty (3) until some code stores another code.
        /// </summary>
        public static InstalStatusEnum InstalStatus = InstalStatusEnum.Empty;

        /// <summary>
        /// Перечисляет возможные коды возвратов
        /// </summary>
        public enum InstalStatusEnum : int
        {
            /// <summary>
            /// Успешное завершение данного действия.
            /// </summary>
            OK = 0,
            /// <summary>
            /// Произошла ошибка во время выполнения данного действия. 
            /// </summary>
            Error = 1,
            /// <summary>
            /// Пользователь инициировал отмену данного действия, 
            /// и это действие завершилось со статусом Обработка отменена. 
            /// Это относилось бы к случаю, когда последний обработанный элемент 
            /// в таблице действия возвратил содержимое поля Return, равное 2.
            /// </summary>
            Abort = 2,
            /// <summary>
            /// Простые действия
            /// </summary>
            Empty = 3,
            /// <summary>
            /// Доп. пакет
            /// </summary>
            ErrorAdditional = 4,
        }
    }
}
