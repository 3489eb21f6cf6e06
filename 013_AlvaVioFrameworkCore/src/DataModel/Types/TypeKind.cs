/*
 * Distinguishes the seven element kinds of the model. Each kind gets a display label from a key in
 * the Resources class, used through the enum's generic type converter.
 */
namespace AlvaVio.Framework.Core.DataModel.Types
{
    using SelbeLia.Resources.Localization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using AlvaVio.Framework.Core.Properties;

    /// <summary>
    /// Типы элементов XML-документа, по которому стоится модель.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<TypeKind>))]
    public enum TypeKind
    {
        /// <summary>
        /// Project is zero, so an unset TypeKind field reads as Project.
        /// </summary>
        [Display(Name = "TypeKind_Project_Проект",  ResourceType = typeof (Resources))] 
        Project,

        [Display(Name = "TypeKind_Item_Элемент",  ResourceType = typeof(Resources))]
        Item,

        [Display(Name = "TypeKind_Link_Связь", ResourceType = typeof(Resources))] 
        Link,

        [Display(Name = "TypeKind_Property_Свойство", ResourceType = typeof(Resources))] 
        Property,

        [Display(Name = "TypeKind_Store_Хранилище", ResourceType = typeof(Resources))] 
        Store,

        [Display(Name = "TypeKind_Visual_Визуальный_элемент", ResourceType = typeof(Resources))] 
        Visual,

        /// <summary>
        /// Values follow declaration order, so inserting a member before ProjectTemplate changes
        /// the numeric value of every member after it.
        /// </summary>
        [Display(Name = "TypeKind_ProjectTemplate_Шаблон_проекта", ResourceType = typeof(Resources))] 
        ProjectTemplate
    }
}
