/*
 * Delegate types for modem state changes and completed reads and writes.
 */
namespace Controllers.RT.Modem
{
    public delegate void OnStateChanged(RTModem modem, string description);
    public delegate void OnReadCompleted(byte[] data, object id);
    public delegate void OnWriteCompleted(object id);
}
