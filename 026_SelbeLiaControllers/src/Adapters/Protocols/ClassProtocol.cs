/*
 * Protocol instance type adding no members to ProtocolInstance.
 */
using Controllers.Ports;

namespace SelbeLia.Controllers.Adapters.Protocols
{
    [HbmProperty]
    public class ClassProtocol :  ProtocolInstance
    {
    }
}
