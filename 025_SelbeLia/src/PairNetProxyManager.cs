/*
 * Declares proxies for remote network managers and the state of a main and reserve server pair.
 */
using System.Net;
using SelbeLia.Hlp;

namespace SelbeLia
{
    public interface IRtNetworkManagerProxy
    {
        RemoteObject GetObject(string fullName);
        object GetService(string bstrService);
        string Process(string bstrService, string bstrRequest);
        PinValue[] ProcessRemoteItemCommands(RemoteItemCommand globalCommand, RemoteItemCommandDef[] items);
    }

    /// <summary>
    /// The values 1, 2 and 4 are separate bits.
    /// </summary>
    public enum RemoteItemCommand
    { 
        Read = 1, Write = 2, SendImpuls = 4
    }

    public interface IRedProxyState
    {
        IPEndPoint CurrentEndPoint { get; }

        /// <summary>
        /// Nullable, so besides true and false it can hold a third, unset value.
        /// </summary>
        bool? IsConnected { get; set; }

        bool IsMaster { get; }

        bool Fault { get; set; }

        bool[] CompConnections { get; }

        bool ReceivingArchives { get; }

        bool[] DbConnections { get; }

        bool[] DbRecorded { get; }

        bool NeedSyncIncompleteArchives { get; }

        bool OtherIsConnected { get; }
    }

    public interface IPairNetProxyManager
    {
        bool? IsConnectedToMain { get; }

        bool? NewIsConnectedToMain { get; }

        /// <summary>
        /// isMain picks the proxy of the main or the reserve server.
        /// </summary>
        IRtNetworkManagerProxy GetProxy(bool isMain);

        IRedProxyState MainState { get; }

        IRedProxyState ReserveState { get; }

        IRtNetworkManagerProxy ConnectedRemoteProxy { get; }

        IRedProxyState[] MainStates { get; }

        IRedProxyState[] ReserveStates { get; }
    }
}
