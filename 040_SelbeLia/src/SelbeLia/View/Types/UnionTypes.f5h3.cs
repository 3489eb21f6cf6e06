/*
 * Chooses how several conditions are joined: logical OR = 0 or logical AND = 1. Display names come
 * from keys in Properties.Resources.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using SelbeLia.Resources.Localization;

namespace SelbeLia.View.Types
{
    /// <summary>
    /// TypeDescriptor resolves this converter for text conversion.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter))]
    public enum UnionTypes
    {
        /// <summary>
        /// Логическое ИЛИ.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "UnionTypes_Or_ИЛИ")]
        Or,
        /// <summary>
        /// Логическое И.
        /// </summary>
        [Display(ResourceType = typeof(Properties.Resources), Name = "UnionTypes_And_И")]
        And,
    }
}
