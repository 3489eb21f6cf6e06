using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlvaVio.Library.Localization;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// Or is the default value 0, so an unset combination means logical OR.
    /// </summary>
    [TypeConverter(typeof(LocalizedResourcesEnumConverter))]
    public enum UnionTypes
    {
        /// <summary>
        /// Логическое ИЛИ.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "UnionTypes_Or_ИЛИ")]
        Or,
        /// <summary>
        /// Логическое И.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "UnionTypes_And_И")]
        And,
    }
}
