using SelbeLia.Resources.Localization;

using SelbeLia.Scheme.Properties;

using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.Scheme.Types
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// GLOB-1399
    /// Тип катушки LD-диаграммы
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum CoilType
    {
        /// <summary>
        /// Катушка
        /// </summary>
        [Display(Name = "CoilType_None_Катушка", ResourceType = typeof(Resources))]
        None,

        /// <summary>
        /// Инверсная катушка
        /// </summary>
        [Display(Name = "CoilType_Inverse_Инверсная_катушка", ResourceType = typeof(Resources))]
        Inverse,

        /// <summary>
        /// Катушка установки
        /// </summary>
        [Display(Name = "CoilType_Set_Катушка_установки", ResourceType = typeof(Resources))]
        Set,

        /// <summary>
        /// Катушка сброса
        /// </summary>
        [Display(Name = "CoilType_Reset_Катушка_сброса", ResourceType = typeof(Resources))]
        Reset,

        /// <summary>
        /// Катушка по фронту
        /// </summary>
        [Display(Name = "CoilType_Rising_Катушка_по_фронту", ResourceType = typeof(Resources))]
        Rising,

        /// <summary>
        /// Катушка по спаду
        /// </summary>
        [Display(Name = "CoilType_Falling_Катушка_по_спаду", ResourceType = typeof(Resources))]
        Falling,
    }
}
