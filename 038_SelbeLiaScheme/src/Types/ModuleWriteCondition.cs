/*
 * Two enums of write conditions for module or protocol parameters, each localized through
 * resource-key Display attributes and SelbeLiaLocalizedResourcesEnumConverter.
 * ModuleWriteCondition adds Default = 0, while ProtocolWriteCondition starts at ByChange = 1. The
 * remaining members share both names and numbers, so a value such as ByTime (3) keeps its meaning
 * when cast from one enum to the other.
 */
using SelbeLia.Scheme.Properties;
using SelbeLia.Resources.Localization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.Scheme.Types
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Условие записи параметров модуля.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ModuleWriteCondition
    {
        /// <summary>
        /// Default has no ProtocolWriteCondition counterpart. Casting 0 to that enum yields an
        /// unnamed value.
        /// </summary>
        [Display(Name = "ProtocolWriteCondition_Default", ResourceType = typeof(Resources))]
        Default = 0,

        [Display(Name = "ProtocolWriteCondition_ByChange", ResourceType = typeof(Resources))]
        ByChange = 1,

        [Display(Name = "ProtocolWriteCondition_ByChangeTime", ResourceType = typeof(Resources))]
        ByChangeTime = 2,

        [Display(Name = "ProtocolWriteCondition_ByTime", ResourceType = typeof(Resources))]
        ByTime = 3,

        [Display(Name = "ProtocolWriteCondition_ByCondition", ResourceType = typeof(Resources))]
        ByCondition = 4
    }

    /// <summary>
    /// Условия записи параметров модуля.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ProtocolWriteCondition
    {
        /// <summary>
        /// Reuses the resource keys of ModuleWriteCondition, so matching members show identical
        /// captions. The enum's default value, 0, has no named member.
        /// </summary>
        [Display(Name = "ProtocolWriteCondition_ByChange", ResourceType = typeof(Resources))]
        ByChange = 1,

        [Display(Name = "ProtocolWriteCondition_ByChangeTime", ResourceType = typeof(Resources))]
        ByChangeTime = 2,

        [Display(Name = "ProtocolWriteCondition_ByTime", ResourceType = typeof(Resources))]
        ByTime = 3,

        [Display(Name = "ProtocolWriteCondition_ByCondition", ResourceType = typeof(Resources))]
        ByCondition = 4
    }
}
