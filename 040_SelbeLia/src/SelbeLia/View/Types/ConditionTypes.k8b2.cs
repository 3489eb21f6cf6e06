/*
 * Lists the kinds of condition the view can check: a comparison, a type check and membership of a
 * node. The members have implicit values Compare = 0, OfType = 1 and RelatedTo = 2.
 */
using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// DisplayAttribute.GetName looks up a static property named by Name on the resource type, so
    /// each key must exist there.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ConditionTypes
    {
        /// <summary>
        /// Сравнение.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ConditionTypes_Compare_Сравнение")]
        Compare,
        /// <summary>
        /// Проверка типа.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ConditionTypes_OfType_Проверка_типа")]
        OfType,
        /// <summary>
        /// Проверка принадлежности.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "ConditionTypes_RelatedTo_Проверка_принадлежности_узлу")]
        RelatedTo,
    }
}
