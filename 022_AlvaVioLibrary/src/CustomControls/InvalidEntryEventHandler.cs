/*
 * Delegate signature for invalid entry events: the sender plus InvalidEntryEventArgs.
 */
namespace AlvaVio.Library.CustomControls
{
    public delegate void InvalidEntryEventHandler(object sender, InvalidEntryEventArgs e);
}
