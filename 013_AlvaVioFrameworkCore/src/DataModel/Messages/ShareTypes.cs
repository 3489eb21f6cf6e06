/*
 * Two kinds of system resource, individual and shared. Each is labelled by a key in the Resources
 * class through the enum's type converter.
 */
namespace AlvaVio.Framework.Core.DataModel.Messages
{
    using SelbeLia.Resources.Localization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using AlvaVio.Framework.Core.Properties;

    /// <summary>
    /// Типы ресурсов системы.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<ShareTypes>))]
    public enum ShareTypes
    {
        /// <summary>
        /// Common is zero, so it is the default value of a ShareTypes field.
        /// </summary>
        [Display(Name = "ShareType_Common_Индивидуальное",  ResourceType = typeof(Resources))]
        Common,

        [Display(Name = "ShareType_Common_Совместное",  ResourceType = typeof(Resources))]
        Shared
    }
}
