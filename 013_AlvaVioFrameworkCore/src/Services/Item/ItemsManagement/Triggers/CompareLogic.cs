/*
 * Comparison operators for trigger conditions: containment, equality, ordering and inequality.
 * Each is labelled by a Resources key through the non-generic type converter.
 */
namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    using SelbeLia.Resources.Localization;
    using global::System.ComponentModel;
    using global::System.ComponentModel.DataAnnotations;
    using AlvaVio.Framework.Core.Properties;

    /// <summary>
    /// Логгические операции сравнения
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum CompareLogic
    {
        /// <summary>
        /// Contains is zero, so it is the default operator of an unset CompareLogic field.
        /// </summary>
        [Display(Name = "Contains", ResourceType = typeof(Resources))]
        Contains,               // Вхождение
        [Display(Name = "CompareLogic_Equal_", ResourceType = typeof(Resources))]
        Equal,                  // =
        [Display(Name = "CompareLogic_More__", ResourceType = typeof(Resources))]
        More,                   // >
        [Display(Name = "CompareLogic_Less__", ResourceType = typeof(Resources))]
        Less,                   // <
        /// <summary>
        /// MoreEqual and LessEqual are separate members rather than combinations, since the enum
        /// has no Flags attribute.
        /// </summary>
        [Display(Name = "CompareLogic_MoreEqual_", ResourceType = typeof(Resources))]
        MoreEqual,              // >=
        [Display(Name = "CompareLogic_LessEqual_", ResourceType = typeof(Resources))]
        LessEqual,              // <=
        /// <summary>
        /// Members take their numbers from declaration order, so inserting a new operator shifts
        /// the value of every operator after it.
        /// </summary>
        [Display(Name = "CompareLogic_NotEqual_", ResourceType = typeof(Resources))]
        NotEqual                // !=
    }

}
