/*
 * Direction in which an object is passed as a parameter. Display names are taken from the
 * Resources class by key and converted for display through
 * SelbeLiaLocalizedResourcesEnumConverter.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using AlvaVio.Framework.Core.DataModel.Types;
using SelbeLia.Resources.Localization;
using SelbeLia.Scheme.Properties;

namespace SelbeLia.Types
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Тип доступа объекта для передачи как параметра.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum InOutAccessTypes
    {
        /// <summary>
        /// In is 0 and Out is 1, since no explicit values are given.
        /// </summary>
        [Display(Name = "InOutAccessTypes_In_Вход", ResourceType = typeof(Resources))]
        In,

        [Display(Name = "InOutAccessTypes_Out_Выход", ResourceType = typeof(Resources))]
        Out,
    }
}
