using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlvaVio.Framework.SelbeLia.Properties;
using SelbeLia.Resources.Localization;

namespace AlvaVio.Framework.SelbeLia.Types
{
    /// <summary>
    /// Платформа, на которую транслируется проект
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum PlatformTypes
    {
        /// <summary>
        /// Не задан
        /// </summary>
        [Display(ResourceType = typeof(Resources), Name = "PlatformTypes_NoType_Не_задана")]
        No = 0,
        /// <summary>
        /// Windows
        /// </summary>
        Windows = 1,
        /// <summary>
        /// Linux
        /// </summary>
        Linux = 2
    }
}
