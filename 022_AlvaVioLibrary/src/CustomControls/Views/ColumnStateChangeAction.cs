/*
 * Two column state change actions: Enabled, valued 0, and Disabled, valued 1.
 */
namespace AlvaVio.Library.CustomControls.Views
{
    public enum ColumnStateChangeAction
    {
        Enabled,
        Disabled
    }
}
