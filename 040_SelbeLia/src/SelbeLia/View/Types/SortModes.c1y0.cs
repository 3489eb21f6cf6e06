/*
 * Picks a sort order of none, ascending or descending, with implicit values No = 0, Up = 1 and
 * Down = 2.
 */
using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// The resource key for No is spelled with None, so searching the resources by member name
    /// alone will not find it.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum SortModes
    {
        /// <summary>
        /// Нет сортировки.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "SortModes_None_Нет")]
        No,
        /// <summary>
        /// По возрастанию.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "SortModes_Up_По_возрастанию")]
        Up,
        /// <summary>
        /// По убыванию.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "SortModes_Down_По_убыванию")]
        Down,
    }
}
