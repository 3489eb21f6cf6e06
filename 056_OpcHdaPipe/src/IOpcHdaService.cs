/*
 * Service contract for a session-bound OPC HDA bridge. Clients connect to a server address, browse
 * its item tree, read item attributes and then disconnect, all over one session.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace OpcHdaPipe
{
    /// <summary>
    /// A required session keeps one service instance, and so one connected server, per client
    /// across calls.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IOpcHdaService
    {
        [OperationContract(IsOneWay = false)]
        List<OpcHdaPropertyCollection> GetProperties(List<Tuple<string, string>> nodeIds);

        [OperationContract(IsOneWay = true)]
        void Connect(string endPoint);

        [OperationContract(IsOneWay = true)]
        void Disconnect();

        [OperationContract(IsOneWay = false)]
        IEnumerable<ItemTreeNodeHdaBrowseElementWcf> GetServiceSpace();
    }
}
