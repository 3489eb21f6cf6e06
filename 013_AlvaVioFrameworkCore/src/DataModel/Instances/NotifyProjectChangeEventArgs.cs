namespace AlvaVio.Framework.Core.DataModel.Instances
{
    using SelbeLia.Resources.Localization;
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using AlvaVio.Framework.Core.DataModel;
    using AlvaVio.Framework.Core.Properties;
    using AlvaVio.Framework.Core.Services.Project.UndoRedo.History;
    using AlvaVio.Library;

    /// <summary>
    /// Действие, о котором сообщает событие изменения проекта.
    /// </summary>
    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<NotifyProjectChangeAction>))]
    public enum NotifyProjectChangeAction
    {
        /// <summary>
        /// В проект добавлен объект.
        /// </summary>
        [Display(Name = "NotifyProjectChangeAction_ItemAdded_Элемент_добавлен",
            ResourceType = typeof(Resources))]
        ItemAdded,

        /// <summary>
        /// Из проекта удален объект.
        /// </summary>
        [Display(Name = "NotifyProjectChangeAction_ItemRemoved_Элемент_удален",
            ResourceType = typeof(Resources))]
        ItemRemoved,

        /// <summary>
        /// В проекте произошло изменение значения свойства объекта.
        /// </summary>
        [Display(Name = "NotifyProjectChangeAction_ItemPropertyChanged_Изменено_свойство_" +
                        "элемента", ResourceType = typeof(Resources))]
        ItemPropertyChanged,

        /// <summary>
        /// В проект добавлен объект ссылки.
        /// </summary>
        [Display(Name = "NotifyProjectChangeAction_LinkAdded_Установлено_отношение",
            ResourceType = typeof(Resources))]
        LinkAdded,

        /// <summary>
        /// Объект ссылки удален из проекта.
        /// </summary>
        [Display(Name = "NotifyProjectChangeAction_LinkRemoved_Разорвано_отношение",
            ResourceType = typeof(Resources))]
        LinkRemoved,

        /// <summary>
        /// Тип объекта изменен.
        /// </summary>
        [Display(Name = "NotifyProjectChangeAction_ItemTypeChanged_Изменен_тип_элемента",
            ResourceType = typeof(Resources))]
        ItemTypeChanged,

        /// <summary>
        /// Marks changes that arrive through a clipboard paste. Its Display name is a resource key
        /// like the others, so a matching entry must exist in Resources or the localized converter
        /// has no text to show.
        /// </summary>
        [Display(Name = "NotifyProjectChangeAction_ClipboardPaste",
            ResourceType = typeof(Resources))]
        ClipboardPaste,
    }

    /// <summary>
    /// Делегат, описывающий обработчик события изменения проекта.
    /// </summary>
    /// <param name="sender">Источник сообщения.</param>
    /// <param name="e">Аргумент события.</param>
    public delegate void NotifyProjectChangeEventHandler(InstanceBase sender,
        NotifyProjectChangeEventArgs e);
}
