namespace AlvaVio.Library.Interop.OPCHDA
{
    /// <summary>
    /// OPC HDA aggregate identifiers, as an HDA client passes them to a processed read.
    /// </summary>
    public enum OPCHDA_AGGREGATE
    {
        OPCHDA_TOTAL = 2,
        OPCHDA_AVERAGE = 3,
        OPCHDA_COUNT = 5
    }
}
