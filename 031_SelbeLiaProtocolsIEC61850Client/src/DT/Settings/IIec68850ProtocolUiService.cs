/*
 * Contract through which the Iec61850 adapter obtains its editor from the project's services.
 */
using SelbeLia.Protocols.IEC61850.Client.Common;

namespace SelbeLia.Protocols.IEC61850.Client.DT.Settings
{
    public interface IIec68850ProtocolUiService
    {
        System.IDisposable GetEditor(Iec61850 iec61850Protocol);
    }
}
