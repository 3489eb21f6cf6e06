/*
 * Lists pin data types numbered from zero in declaration order, so inserting or reordering members
 * shifts every later value; display text comes through LocalizedEnumConverter and MyDisplayName.
 */
using AlvaVio.Library;
using System.ComponentModel;

namespace SelbeLia.Inheritance
{
    [TypeConverter(typeof(LocalizedEnumConverter))]  
    public enum EmsPinTypes
    {
        [MyDisplayName("Вещественный дв. точности")]
        ВещественныйДвТочности = 0,

        Вещественный,

        Целый,

        [MyDisplayName("Беззнаковый целый")]
        БеззнаковыйЦелый,

        [MyDisplayName("Короткий целый")]
        КороткийЦелый,

        [MyDisplayName("Беззнаковый короткий целый")]
        БеззнаковыйКороткийЦелый,

        Дискретный,

        Строковый,

        Время,

        Нет
    }
}
