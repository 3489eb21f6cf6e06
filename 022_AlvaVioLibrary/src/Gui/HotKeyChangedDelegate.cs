/*
 * Delegate signature for hot key change events: the sender plus HotKeyChangedArgs.
 */
namespace AlvaVio.Library.Gui
{
    public delegate void HotKeyChangedDelegate(object sender, HotKeyChangedArgs e);
}
