/*
 * Service contract for browsing and reading an OPC DA server. Sessions are required, and Connect
 * must run first because the other operations use the server it creates.
 */
using System.Collections.Generic;
using System.ServiceModel;
using OpcDaPipe.Data;

namespace OpcDaPipe
{
    [ServiceContract(SessionMode = SessionMode.Required)]
    public interface IOpcDaService
    {
        [OperationContract(IsOneWay = false)]
        List<OpcDaPropertyCollection> GetProperties(List<System.Tuple<string, string>> nodeIds);

        [OperationContract(IsOneWay = true)]
        void Connect(string endPoint);

        [OperationContract(IsOneWay = true)]
        void Disconnect();

        [OperationContract(IsOneWay = false)]
        IEnumerable<ItemTreeNodeDaBrowseElementWcf> GetServiceSpace();
    }
}
