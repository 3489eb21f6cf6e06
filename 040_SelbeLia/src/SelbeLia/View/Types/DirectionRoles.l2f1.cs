/*
 * Names three directions with implicit values Forward = 0, Backward = 1 and Bi = 2. Each member's
 * display name is looked up by its resource key.
 */
using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// TypeDescriptor supplies this converter to property grids and other code that converts the
    /// enum to and from text.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum DirectionRoles
    {
        /// <summary>
        /// Прямой.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "DirectionRoles_Forward_Прямой")]
        Forward,
        /// <summary>
        /// Обратный.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "DirectionRoles_Backward_Обратный")]
        Backward,
        /// <summary>
        /// Двунаправленный.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "DirectionRoles_Bi_Двунаправленный")]
        Bi,
    }
}
