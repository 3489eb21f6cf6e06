/*
 * Classifies a message as system, error or warning. Each Display name is a key in the Resources
 * class and is read through the enum's generic type converter.
 */
namespace AlvaVio.Framework.Core.DataModel.Messages
{
    using SelbeLia.Resources.Localization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using AlvaVio.Framework.Core.Properties;

    /// <summary>
    /// Тип сообщения.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<MessageType>))]
    public enum MessageType
    {
        /// <summary>
        /// System is zero, so an unset MessageType field reads as System.
        /// </summary>
        [Display(Name = "MessageType_System_Системное",  ResourceType = typeof(Resources))]
        System,

        [Display(Name = "MessageType_Error_Ошибка",  ResourceType = typeof(Resources))]
        Error,

        [Display(Name = "MessageType_Warning_Предупреждение",  ResourceType = typeof(Resources))]
        Warning
    }
}
