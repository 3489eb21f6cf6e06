namespace SelbeLia.Types
{
    using SelbeLia.Resources.Localization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using AlvaVio.Framework.Core.Properties;

    /// <summary>
    /// Типы доступа для чтение, запись или чтение и запись значения текстового свойства
    /// строкового типа, содержащего имя переменной проекта по которой организуется доступ.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum RWAccessTypes
    {
        /// <summary>
        /// Access mode for a property naming a project variable: read only, write only, or both.
        /// </summary>
        [Display(Name = "RWAccessTypes_Read_Чтение",  ResourceType = typeof(Resources))]
        Read,

        [Display(Name = "RWAccessTypes_Write_Запись",  ResourceType = typeof(Resources))]
        Write,

        /// <summary>
        /// ReadWrite is a separate value, not Read combined with Write, since the enum is not a
        /// flags enum.
        /// </summary>
        [Display(Name = "RWAccessTypes_ReadWrite_Чтение_Запись",  ResourceType = typeof(Resources))]
        ReadWrite
    }
}
