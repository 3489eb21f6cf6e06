namespace AlvaVio.Library.CustomControls
{
    /// <summary>
    /// Интерфейс описывающий наличие исторического режима просмотра
    /// </summary>
    public interface IRTModeOwner
    {
        /// <summary>
        /// Switches between runtime and historical viewing.
        /// </summary>
        bool RuntimeMode { get; set; }
    }
}
