// Stand-in for IEDExplorer (not served): the MMS worker. Start opens the connection to the IED, reads its model
// (GetNameList of the domains, i.e. the logical devices, then of each domain's named variables LN$FC$DO$DA..., and
// GetVariableAccessAttributes of each leaf for its type), builds the IED / LD / LN / FC / DO / DA tree and hands it
// to the callback. A connection or read failure is thrown from Start.
using System;
using System.IO;
using System.Net.Sockets;

namespace IEDExplorer
{
    public class Scsm_MMS_Worker
    {
        private readonly Env _env;
        private TcpClient _client;

        public Scsm_MMS_Worker(Env env)
        {
            _env = env;
        }

        /// <param name="isoParameters">The IED's address.</param>
        /// <param name="callback">Called with the Iec61850State once the model is read.</param>
        /// <param name="fileName">Not read here; the code passes an empty string.</param>
        public void Start(IsoConnectionParameters isoParameters, Func<object, object> callback, string fileName)
        {
            Stop();
            _client = new TcpClient();
            _client.Connect(isoParameters.hostname, isoParameters.port);
            var stream = _client.GetStream();

            var state = new Iec61850State();
            var ied = new NodeIed(isoParameters.hostname + ":" + isoParameters.port);
            foreach (var domain in Request(stream, "GetNameList"))
            {
                var ld = ied.AddChildNode(new NodeLD(domain));
                foreach (var variable in Request(stream, "GetNameList " + domain))
                    AddVariable(stream, domain, ld, variable);
            }
            state.DataModel.ied = ied;
            callback?.Invoke(state);
        }

        public void Stop()
        {
            if (_client != null)
            {
                _client.Close();
                _client = null;
            }
        }

        /// <summary>
        /// Places LN$FC$DO$DA... in the tree; a leaf data attribute gets its type from the IED, one with components
        /// is a structure.
        /// </summary>
        private void AddVariable(Stream stream, string domain, NodeBase ld, string variable)
        {
            var parts = variable.Split('$');
            NodeBase node = ld;
            for (int i = 0; i < parts.Length; i++)
            {
                var child = node.FindChildNode(parts[i]);
                if (child == null)
                {
                    switch (i)
                    {
                        case 0: child = new NodeLN(parts[i]); break;
                        case 1: child = new NodeFC(parts[i]); break;
                        case 2: child = new NodeDO(parts[i]); break;
                        default: child = new NodeData(parts[i]) { DataType = scsm_MMS_TypeEnum.Structure }; break;
                    }
                    node.AddChildNode(child);
                }
                node = child;
            }
            var data = node as NodeData;
            if (data != null)
            {
                var type = Request(stream, "GetVariableAccessAttributes " + domain + " " + variable);
                data.DataType = (scsm_MMS_TypeEnum)Enum.Parse(typeof(scsm_MMS_TypeEnum), type[0]);
            }
        }

        private static string[] Request(Stream stream, string request)
        {
            Tpkt.Write(stream, new[] { request });
            var answer = Tpkt.Read(stream);
            if (answer == null)
                throw new IOException("the IED closed the connection");
            if (answer.Length > 0 && answer[0].StartsWith("error ", StringComparison.Ordinal))
                throw new IOException(request + ": " + answer[0].Substring(6));
            return answer;
        }
    }
}
