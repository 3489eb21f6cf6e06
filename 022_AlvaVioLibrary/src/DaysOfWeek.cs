/*
 * Serializable flags enum of weekdays with one bit per day, from Monday at 0x01 to Sunday at 0x40.
 * LocalizedEnumConverter shows each value by its Russian display name, and None is zero.
 */
using System;
using System.ComponentModel;

using AlvaVio.Library.Attributes;

namespace AlvaVio.Library
{
    [Serializable]
    [Flags]
    [TypeConverter(typeof(LocalizedEnumConverter<DaysOfWeek>))]
    public enum DaysOfWeek
    {
        [MyDisplayName("Не выбрано")]
        None = 0x0,
        [MyDisplayName("Понедельник")]
        Monday = 0x01,
        [MyDisplayName("Вторник")]
        Tuesday = 0x02,
        [MyDisplayName("Среда")]
        Wednesday = 0x04,
        [MyDisplayName("Четверг")]
        Thursday = 0x08,
        [MyDisplayName("Пятница")]
        Friday = 0x10,
        [MyDisplayName("Суббота")]
        Saturday = 0x20,
        [MyDisplayName("Воскресенье")]
        Sunday = 0x40,
        /// <summary>
        /// All is 0x7f, which is the OR of all seven day bits; a combination such as Monday |
        /// Friday gives 0x11.
        /// </summary>
        [MyDisplayName("Все")]
        All = 0x7f
    }
}
