/*
 * Variable modifier, displayed through LocalizedEnumConverter using the MyDisplayName captions.
 * Members have implicit values 0 to 4 in declaration order.
 */
using AlvaVio.Library;
using SelbeLia.Scheme.Properties;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.Types
{
    /// <summary>
    /// Модификатор переменной.
    /// </summary>
    [TypeConverter(typeof(LocalizedEnumConverter))]
    public enum ModifierTypes
    { 
        /// <summary>
        /// Captions are fixed Russian strings rather than resource keys.
        /// </summary>
        [MyDisplayName("Да")]
        RETAIN,

        [MyDisplayName("Нет")]
        NON_RETAIN ,

        [MyDisplayName("Константа")]
        CONSTANT ,

        [MyDisplayName("Наследуется")]
        NONE ,

        [MyDisplayName("Вход")]
        In,
    }
}
