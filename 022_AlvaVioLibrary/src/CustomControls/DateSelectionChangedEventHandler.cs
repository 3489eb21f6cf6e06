/*
 * Delegate signature for date selection change events: the sender plus
 * DateSelectionChangedEventArgs.
 */
namespace AlvaVio.Library.CustomControls
{
    public delegate void DateSelectionChangedEventHandler(object sender, DateSelectionChangedEventArgs e);
}
