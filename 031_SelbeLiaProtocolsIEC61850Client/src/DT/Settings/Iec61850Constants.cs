/*
 * Supplies the fallback endpoint used when no editor view model exists.
 */
namespace SelbeLia.Protocols.IEC61850.Client.DT.Settings
{
    public class Iec61850Constants
    {
        public static string DefaultEndPoint => "opc.tcp://127.0.0.1:55000";
    }
}
