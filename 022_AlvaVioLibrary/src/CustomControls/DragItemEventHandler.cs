/*
 * Delegate signature for drag item events: the sender plus DragItemEventArgs.
 */
namespace AlvaVio.Library.CustomControls
{
    public delegate void DragItemEventHandler(object sender, DragItemEventArgs e);
}
