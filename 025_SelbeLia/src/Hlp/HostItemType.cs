namespace SelbeLia.Hlp
{
    /// <summary>
    /// What a pin belongs to (ITreePin.hostType): an object, a document attribute or a
    /// visualization.
    /// </summary>
    public enum HostItemType : short
    {
        hitObject = 0,
        hitAttribute = 1,
        hitVisualization = 2,

        Visualization = hitVisualization,
    }
}
