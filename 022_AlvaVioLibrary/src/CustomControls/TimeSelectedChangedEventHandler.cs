/*
 * Delegate signature for time selection events: the sender plus
 * TimeSelectedChangedRoutedEventArgs.
 */
namespace AlvaVio.Library.CustomControls
{
    public delegate void TimeSelectedChangedEventHandler(object sender, TimeSelectedChangedRoutedEventArgs e);
}
