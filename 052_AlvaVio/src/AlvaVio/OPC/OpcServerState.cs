/*
 * Server states are numbered from 1, so zero has no named member.
 */
namespace Alvavio.Opc
{
    public enum OpcServerState
    {
        Running = 1,
        Failed = 2,
        NoConfig = 3,
        Suspended = 4,
        Test = 5,
    }
}
