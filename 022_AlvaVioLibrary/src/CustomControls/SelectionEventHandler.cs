/*
 * Delegate signature for selection events: the sender plus SelectionChangedArgs.
 */
namespace AlvaVio.Library.CustomControls
{
    public delegate void SelectionEventHandler(object sender, SelectionChangedArgs args);
}
