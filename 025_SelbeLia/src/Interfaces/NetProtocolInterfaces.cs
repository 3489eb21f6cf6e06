/*
 * Describes a networked computer as seen by the protocol layer: identity, address, connection
 * state, timeout statistics, the current user and versions. Each INetComputer exposes an
 * INetComputerProxy, the lower-level IDisposable link that also reports master status and
 * processes a ready request string.
 */
using System;
using SelbeLia.Cycles;
using SelbeLia.Hlp;

namespace SelbeLia.Interfaces
{
    public interface INetComputer
    {
        INetComputerProxy Proxy { get; }

        ComputerHlp Computer { get; }
        ComCycleStatistic CycleStatistic { get; }

        string Name { get; }

        string UniqueName { get; }

        string Address { get; }

        bool IsDynamic { get; }

        object UniqueObject { get; }

        DateTime LastContactTime { get; }

        Boolean IsConnected { get; }

        Boolean IsCanProcessRequest { get; }

        /// <summary>
        /// The three timeout statistics are nullable, so a computer may report no value.
        /// </summary>
        uint? AvgTimeout { get; }

        uint? MinTimeout { get; }

        uint? MaxTimeout { get; }

        int CurrentUserID { get; }

        SelbeLia.Hlp.OperatorsHlp.OperatorHlp CurrentUser { get; }

        String ProjectVersion { get; }

        String ScadaVersion { get; }

        String OsUserName { get; }

        String OsComputerName { get; }

        Boolean IsDisposed { get; }

        /// <summary>
        /// Process a request.
        /// </summary>
        /// <param name="createRequest">callback for create request string</param>
        /// <returns>response</returns>
        String Process(CreateRequestHandler createRequest);
    }

    public interface INetComputerProxy : IDisposable
    {
        object UniqueObject { get; }

        DateTime LastContactTime { get; }

        Boolean IsConnected { get; }

        Boolean IsMasterStatus { get; }

        Boolean IsCanProcessRequest { get; }

        String Process(String request);
    }
}
