using AlvaVio.Library;

namespace SelbeLia.Hlp.Settings
{
    /// <summary>
    /// Элементы горячего перезапуска проекта.
    /// </summary>
    public enum HotRestartElement
    {
        /// <summary>
        /// Zero is kept for an element that has not been set; the named elements start at one, and
        /// these numbers identify hot-restart items, so existing values must not be renumbered.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// Входной контакт ФБ
        /// </summary>
        [MyDisplayName("Вход ФБ")]
        FBPin = 1,
        /// <summary>
        /// Выходной контакт ФБ
        /// </summary>
        [MyDisplayName("Выход ФБ")]
        FBPout = 2,
        /// <summary>
        /// Значение одного контакта
        /// </summary>
        [MyDisplayName("Значение")]
        Value = 3,
        /// <summary>
        /// Команда в ФБ
        /// </summary>
        [MyDisplayName("Команда")]
        Command = 4,
        /// <summary>
        /// Выполнение функций машины выражений в ФБ
        /// </summary>
        [MyDisplayName("Расчет")]
        Parser = 5,
        /// <summary>
        /// События ФБ
        /// </summary>
        [MyDisplayName("Событие")]
        Event = 6,
        /// <summary>
        /// Команда ВФБ
        /// </summary>
        [MyDisplayName("Команда ВФБ")]
        FBVisualPin = 7,
        /// <summary>
        /// Значение ВФБ
        /// </summary>
        [MyDisplayName("Значение ВФБ")]
        FBVisualPout = 8,
        /// <summary>
        /// Состояние ФБ
        /// </summary>
        [MyDisplayName("Состояние ФБ")]
        FBState = 9,
        /// <summary>
        /// События ФБ
        /// </summary>
        [MyDisplayName("События ФБ")]
        FBEvents = 10
    }
}
