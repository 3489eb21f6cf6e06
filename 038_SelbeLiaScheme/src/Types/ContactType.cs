using SelbeLia.Resources.Localization;

using SelbeLia.Scheme.Properties;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.Scheme.Types
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Тип контакта LD-диаграммы
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ContactType
    {
        /// <summary>
        /// Разомкнутый
        /// </summary>
        [Display(Name = "ContactType_None_Разомкнутый", ResourceType = typeof(Resources))]
        None,

        /// <summary>
        /// Замкнутый
        /// </summary>
        [Display(Name = "ContactType_Inverse_Замкнутый", ResourceType = typeof(Resources))]
        Inverse,

        /// <summary>
        /// По фронту
        /// </summary>
        [Display(Name = "ContactType_Rising_По_фронту", ResourceType = typeof(Resources))]
        Rising,

        /// <summary>
        /// По спаду
        /// </summary>
        [Display(Name = "ContactType_Falling_По_спаду", ResourceType = typeof(Resources))]
        Falling
    }
}
