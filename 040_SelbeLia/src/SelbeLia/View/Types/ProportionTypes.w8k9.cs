/*
 * Chooses which side, if any, keeps the aspect ratio: none, the width, the height, the smaller
 * side or the larger side. Unlike the other enums here, its Display attributes read their keys
 * from AlvaVio.Framework.Core.Properties.Resources, so a key renamed there breaks these names.
 */
using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// The implicit values run from No = 0 to Max = 4, so inserting a member shifts every later
    /// value that is stored as a number.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ProportionTypes
    {
        /// <summary>
        /// Не удерживать пропорции.
        /// </summary>
        [Display(ResourceType = typeof(AlvaVio.Framework.Core.Properties.Resources), Name = "ProportionTypes_No_Нет")]
        No,
        /// <summary>
        /// По ширине.
        /// </summary>
        [Display(ResourceType = typeof(AlvaVio.Framework.Core.Properties.Resources), Name = "ProportionTypes_Width_По_ширине")]
        Width,
        /// <summary>
        /// По высоте.
        /// </summary>
        [Display(ResourceType = typeof(AlvaVio.Framework.Core.Properties.Resources), Name = "ProportionTypes_Height_По_высоте")]
        Height,
        /// <summary>
        /// По минимальной стороне.
        /// </summary>
        [Display(ResourceType = typeof(AlvaVio.Framework.Core.Properties.Resources), Name = "ProportionTypes_Min_По_минимальной_стороне")]
        Min,
        /// <summary>
        /// По максимальной стороне.
        /// </summary>
        [Display(ResourceType = typeof(AlvaVio.Framework.Core.Properties.Resources), Name = "ProportionTypes_Max_По_максимальной_стороне")]
        Max
    }
}
