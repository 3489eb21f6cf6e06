namespace SelbeLia.Archive.Events.Settings
{
    /// <summary>
    /// Свойства архива сообщений в категории CatID.EventsObjectType системного корня проекта.
    /// </summary>
    public enum EventArchivePropId
    {
        /// <summary>
        /// Настройки архива сообщений (EventArchiveSettings)
        /// </summary>
        EventsSettingsId = 1,
    }
}
