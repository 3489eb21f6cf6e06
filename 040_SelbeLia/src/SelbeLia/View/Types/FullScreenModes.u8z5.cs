/*
 * Offers two full-screen modes, Scheme = 0 and Browser = 1. Their display names come from the
 * resource keys in the Display attributes.
 */
using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// TypeDescriptor finds this converter for text conversion.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum FullScreenModes
    {
        /// <summary>
        /// Схема.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "FullScreenModes_Scheme_Схема")]
        Scheme,
        /// <summary>
        /// Браузер.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "FullScreenModes_Browser_Браузер")]
        Browser
    }
}
