/*
 * Declares the enums and delegate signatures for item, link, property and project change
 * notifications. Each notification delegate takes the instance concerned as sender, together with
 * an event-args object. The enums list the actions, load reasons and modifier flags that such
 * notifications can describe. LinkDirection gets localized display names through data-annotation
 * attributes and a converter.
 */
using System;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Library;

namespace AlvaVio.Framework.Core.DataModel.Instances
{
    /// <summary>
    /// The handler receives the name by reference, so it can replace the caller's string in place.
    /// </summary>
    public delegate void FixNameHandler(ref string name);

    /// <summary>
    /// The converter, together with the Display attributes below, supplies localized text for each
    /// value; each Name string is a key looked up on the Resources type.
    /// </summary>
    [System.ComponentModel.TypeConverterAttribute(typeof(SelbeLia.Resources.Localization.SelbeLiaLocalizedResourcesEnumConverter<AlvaVio.Framework.Core.DataModel.Instances.LinkDirection>))]
    public enum LinkDirection
    {
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(Core.Properties.Resources), Name = "LinkDirection_Forward_Прямое")]
        Forward = 0,
        [System.ComponentModel.DataAnnotations.Display(ResourceType = typeof(Core.Properties.Resources), Name = "LinkDirection_Backward_Обратное")]
        Backward = 1
    }

    public enum NotifyItemPropertyChangedAction
    {
        SetProperty,
    }

    public enum NotifyItemChangedAction
    {
        /// <summary>
        /// Values are implicit, starting at 0 in declared order, so inserting a member shifts the
        /// number of every later member.
        /// </summary>
        Inited,
        Create,
        Created,
        BeforeDelete,
        Delete,
        Deleted,
        Load,
        Unload,
        BeforeSave,
        AfterSave,
        BeforeTypeChanged,
        TypeChanged,
        BeforeMoveToLibrary,
        AfterMoveToLibrary,
        ExecuteAction,
        /// <summary>
        /// Изменились отношения элемента (свои, дочерних, родителя).
        /// </summary>
        LinkChanged,
        ChildLinkChanged,
        ParentLinkChanged,
    }

    public enum NotifyItemLinkChangedAction
    {
        CheckAddLink,
        AddingLink,
        AddLink,
        RemoveLink,
        RemovedLink
    }

    // ReSharper disable once InconsistentNaming
    public enum NotifyLoadItemReason
    {
        New,
        Update,
        CopyRoot,
        CopyChild,
        Inherit,
        TypeChanged,
        /// <summary>
        /// The item's links were rebuilt, as after a library refresh.
        /// </summary>
        RestoreLinks,
    }

    public enum NotifyProjectAction
    {
        StoreAttached,
        Creating,
        Created,
        BeforeSave,
        Saved,
        ExportCompressed,
        Loading,
        Load,
        SaveCheckpoint,
        Unload,
        Unloaded,
        Start,
        Stop,
        Starting,
        Stopping,
        ConfigurationDownloaded,
        ControllerStarted,
        ControllerStopped,
        BeforeCreateConfig,
        ConfigCreated,
        WorkspaceItemChanged,
        /// <summary>
        /// Загрузка конфигурации в контроллер запрошена (драйвер перезапущен)
        /// </summary>
        DownloadControllerConfig
    }

    /// <summary>
    /// Every handler takes an ItemInstance as sender except NotifyItemInstanceChangedEventHandler,
    /// which takes an InstanceBase.
    /// </summary>
    public delegate void NotifyItemChangedEventHandler(ItemInstance sender, NotifyItemChangedEventEventArgs e);
    public delegate void NotifyItemLinkChangedEventHandler(ItemInstance sender, NotifyItemLinkChangedEventEventArgs e);
    public delegate void NotifyItemPropertyChangedEventHandler(ItemInstance sender, NotifyItemPropertyChangedEventEventArgs e);
    public delegate void NotifyItemInstanceChangedEventHandler(InstanceBase sender, NotifyItemInstanceChangedEventArgs e);

    /// <summary>
    /// The values are powers of two so they can be combined: for example, DontChangeInheritors |
    /// Locked equals 5, and None (0) means no flag is set.
    /// </summary>
    [Flags]
    public enum NotifyItemEventFlags
    {
        None = 0,

        DontChangeInheritors = 1,
        NotNotifyBeforeDelete = 2,
        /// <summary>
        /// Операция над заблокированным элементом (удаление без проверки блокировки)
        /// </summary>
        Locked = 4,
    }

}
