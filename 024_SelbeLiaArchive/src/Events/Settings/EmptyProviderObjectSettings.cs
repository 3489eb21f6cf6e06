namespace SelbeLia.Archive.Events.Settings
{
    /// <summary>
    /// Настройки провайдера Пустого
    /// </summary>
    public class EmptyProviderObjectSettings : ProviderSettings
    {
    }
}
