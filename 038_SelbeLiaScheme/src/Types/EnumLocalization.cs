using SelbeLia.Resources.Localization;
using SelbeLia.Scheme.Properties;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace SelbeLia.Scheme.Types
{
    using Resources = SelbeLia.Scheme.Properties.Resources;

    /// <summary>
    /// Определяет место выполнения диаграммы.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<ExecutePlaces>))]
    public enum ExecutePlaces
    {
        /// <summary>
        /// Display names come from the resources; the member name is what gets stored, so renaming
        /// a member breaks saved values.
        /// </summary>
        [Display(Name = "ExecutePlaces_ObjectTask_В_задаче_объекта", ResourceType = typeof(Resources))]
        ObjectTask,

        [Display(Name = "ExecutePlaces_ControllerTask_В_задаче_узла", ResourceType = typeof(Resources))]
        ControllerTask,

        [Display(Name = "ExecutePlaces_ScreenTask_В_задаче_экрана", ResourceType = typeof(Resources))]
        ScreenTask,

        /// <summary>
        /// Start-up pass of the controller's main task (the controller configuration's Init section).
        /// </summary>
        Init,

        /// <summary>
        /// The object's own task.
        /// </summary>
        CustomTask
    }

    /// <summary>
    /// Тип выполнения диаграммы.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<FBExecuteTypes>))]
    public enum FBExecuteTypes
    {
        /// <summary>
        /// Explicit numbers fix the stored value: Periodic is 0, which is also the default of an
        /// unset field.
        /// </summary>
        [Display(Name = "ExecuteTypes_Periodic_Периодический", ResourceType = typeof(Resources))]
        Periodic = 0,

        [Display(Name = "ExecuteTypes_OnCall_По_вызову", ResourceType = typeof(Resources))]
        OnCall = 1,
    }
}
