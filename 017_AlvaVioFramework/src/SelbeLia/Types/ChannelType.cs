using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlvaVio.Framework.SelbeLia.Properties;
using SelbeLia.Resources.Localization;

namespace AlvaVio.Framework.SelbeLia.Types
{
    /// <summary>
    /// Тип канала
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<ChannelType>))]
    public enum ChannelType
    {
        /// <summary>
        /// Значение
        /// </summary>
        [Display(ResourceType = typeof(Resources), Name = "ChannelType_Value_Значение")]
        Value = 0,

        /// <summary>
        /// Ссылка
        /// </summary>
        [Display(ResourceType = typeof(Resources), Name = "ChannelType_Reference_Ссылка")]
        Reference = 1
    }
}
