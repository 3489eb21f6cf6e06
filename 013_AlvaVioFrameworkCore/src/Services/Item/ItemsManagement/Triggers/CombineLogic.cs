namespace AlvaVio.Framework.Core.Services.Item.ItemsManagement.Triggers
{
    using SelbeLia.Resources.Localization;
    using global::System.ComponentModel.DataAnnotations;
    using AlvaVio.Framework.Core.Properties;

    /// <summary>
    /// Логгические операции
    /// </summary>
    [global::System.ComponentModel.TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum CombineLogic
    {
        /// <summary>
        /// Display names here are resource keys; the trailing comments give the logical operation
        /// each value stands for.
        /// </summary>
        [Display(Name = "OR", ResourceType = typeof(Resources))]
        Or,                     // OR
        /// <summary>
        /// Unlike other enums here, the converter is the non-generic
        /// SelbeLiaLocalizedResourcesEnumConverter.
        /// </summary>
        [Display(Name = "AND", ResourceType = typeof(Resources))]
        And,                    // AND
        [Display(Name = "ANDNOT", ResourceType = typeof(Resources))]
        AndNot,                 // AND NOT
        [Display(Name = "ORNOT", ResourceType = typeof(Resources))]
        OrNot                   // OR NOT
    }
}
