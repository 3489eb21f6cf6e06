using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;


namespace SelbeLia.View.Types
{
    /// <summary>
    /// Members have implicit values Pixel = 0, Relative = 1 and ParentOffset = 2, so reordering them changes what
    /// stored numeric values mean.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum CoordTypes
    {
        /// <summary>
        /// Абсолютные единицы.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "CoordTypes_Pixel_Абсолютные")]
        Pixel,
        /// <summary>
        /// Относительные единицы.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "CoordTypes_Relative_Относительные")]
        Relative,
        /// <summary>
        /// Смещение относительно родителя.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "CoordTypes_ParentOffset_Относительно_родителя")]
        ParentOffset,
    }
}
