using System;
using System.Windows;

namespace SelbeLia.View.UI.Annotations
{
    public enum AssertionConditionType
    {
        IS_TRUE,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL
    }

    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>No direct access to collection</summary>
        None = 0,

        /// <summary>Reading access to collection content</summary>
        Read = 1,

        /// <summary>Changing existing collection content</summary>
        ModifyExistingContent = 2,

        /// <summary>Changing collection content, including adding or removing</summary>
        UpdatedContent = 2 | 4
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is the combination 1 | 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        /// <summary>Only entity marked with attribute considered as used</summary>
        Access = 1,

        /// <summary>Indicates implicit assignement to a member</summary>
        Assign = 2,

        /// <summary>
        /// Indicates implicit instantiation of a type with fixed constructor signature.
        /// That means any unused constructor parameters won't be reported as such.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>Indicates implicit instantiation of a type</summary>
        InstantiatedNoFixedConstructorSignature = 8,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is the same as Itself, value 1.
        /// </summary>
        Default = Itself,
        Itself = 1,

        /// <summary>Members of entity marked with attribute are considered as used</summary>
        Members = 2,

        /// <summary>
        /// Itself and Members together give 3.
        /// </summary>
        WithMembers = Itself | Members,
    }
}


namespace SelbeLia.View.UI.Dialogs
{
    /// <summary>
    /// The converter shows each value by its localized Display name from the resources.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(SelbeLia.Resources.Localization.SelbeLiaLocalizedResourcesEnumConverter))]
    public enum ConverterType
    {
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(Properties.Resources), Name = "ConverterType_Table_Нет")]
        No,

        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(Properties.Resources), Name = "ConverterType_Table_Табличная")]
        Table,

        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(Properties.Resources), Name = "ConverterType_Linear_Линейно_кусочная")]
        Linear,

        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(Properties.Resources), Name = "ConverterType_Interval_Ступенчатая")]
        Interval
    }
}
