/*
 * Two parallel arrays map function-block system events to alarm condition keys and to their
 * display texts, matched by index.
 */
using SelbeLia.Hlp;

namespace SelbeLia.Common.Events
{
    public class MSConstants
    {
        #region FBLibrary
        /// <summary>
        /// Index i here matches index i in FBSystemEventNames; both hold 11 entries.
        /// </summary>
        public static EAlarmConditionKey[] FBSystemEventToACK =
            {EAlarmConditionKey.ackOPCDeviceFailure,
             EAlarmConditionKey.ackFBDivideByZero,
             EAlarmConditionKey.ackFBPower,
             EAlarmConditionKey.ackFBSinus,
             EAlarmConditionKey.ackFBLn,
             EAlarmConditionKey.ackFBAccuracy,
             EAlarmConditionKey.ackFBInterval,
             EAlarmConditionKey.ackFBClock,
             EAlarmConditionKey.ackFBFailure,
             EAlarmConditionKey.ackFBChangeState,
             EAlarmConditionKey.ackFBBlockControl};

        /// <summary>
        /// Index 0 has an empty name and pairs with ackOPCDeviceFailure, while index 1, "Деление на
        /// 0", pairs with ackFBDivideByZero.
        /// </summary>
        public static string[] FBSystemEventNames = {"", "Деление на 0", "Недопустимое основание степени", "Недопустимый период тригонометрической функции", "Недопустимое основание логарифма", "Некорректная точность сравнения", "Некорректный интервал времени", "Некорректное значение времени", "Неисправность исполнительного механизма", "Изменение режима исполнительного механизма", "Блокировка управления исполнительным механизмом" };
        #endregion

    }
}
