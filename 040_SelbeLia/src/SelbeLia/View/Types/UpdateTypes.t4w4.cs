/*
 * Selects when an update runs: once, or each time a variable changes. The members have implicit
 * values OneTime = 0 and Change = 1.
 */
using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// Display names are read by key from Properties.Resources.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum UpdateTypes
    {
        /// <summary>
        /// Одноразовое обновление.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "UpdateTypes_OneTime_Одноразовое")]
        OneTime,
        /// <summary>
        /// По изменению переменной.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "UpdateTypes_Change_По_изменению")]
        Change,
    }
}
