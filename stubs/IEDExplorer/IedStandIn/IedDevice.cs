// Stand-in for an IEC 61850 IED (a device, not here). It listens on a loopback TCP port and answers the MMS worker's
// requests from its model file: GetNameList (the domains: IED name + LD inst), GetNameList <domain> (the named
// variables LN, LN$FC, LN$FC$DO, LN$FC$DO$DA..., sorted) and GetVariableAccessAttributes <domain> <name> (a data
// attribute's MMS type; Structure for one with components). Anything else is answered with an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;
using IEDExplorer;

namespace IedStandIn
{
    public class IedDevice : IDisposable
    {
        // domain -> (variable name -> MMS type of a data attribute, null for LN/FC/DO)
        private readonly SortedDictionary<string, SortedDictionary<string, string>> _domains =
            new SortedDictionary<string, SortedDictionary<string, string>>(StringComparer.Ordinal);
        private readonly TcpListener _listener;
        private readonly Thread _thread;

        public IedDevice(int port, string modelFile)
        {
            Load(XDocument.Load(modelFile).Root);
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _thread = new Thread(Accept) { IsBackground = true, Name = "IedStandIn" };
            _thread.Start();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        private void Load(XElement ied)
        {
            foreach (var ld in ied.Elements("LDevice"))
            {
                var variables = new SortedDictionary<string, string>(StringComparer.Ordinal);
                _domains[(string)ied.Attribute("name") + (string)ld.Attribute("inst")] = variables;
                foreach (var ln in ld.Elements("LN"))
                {
                    var lnName = (string)ln.Attribute("name");
                    variables[lnName] = null;
                    foreach (var dobj in ln.Elements("DO"))
                        foreach (var da in dobj.Elements("DA"))
                        {
                            var fc = (string)da.Attribute("fc");
                            variables[lnName + "$" + fc] = null;
                            variables[lnName + "$" + fc + "$" + dobj.Attribute("name").Value] = null;
                            AddAttribute(variables, lnName + "$" + fc + "$" + dobj.Attribute("name").Value, da);
                        }
                }
            }
        }

        private static void AddAttribute(IDictionary<string, string> variables, string parent, XElement da)
        {
            var name = parent + "$" + da.Attribute("name").Value;
            variables[name] = da.Elements("DA").Any() ? "Structure" : (string)da.Attribute("type");
            foreach (var component in da.Elements("DA"))
                AddAttribute(variables, name, component);
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // the listener was stopped
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    string[] request;
                    while ((request = Tpkt.Read(stream)) != null)
                        Tpkt.Write(stream, Answer(request.Length > 0 ? request[0].Split(' ') : new string[0]));
                }
                catch (IOException)
                {
                }
            }
        }

        private string[] Answer(string[] request)
        {
            SortedDictionary<string, string> variables;
            string type;
            if (request.Length == 1 && request[0] == "GetNameList")
                return _domains.Keys.ToArray();
            if (request.Length == 2 && request[0] == "GetNameList")
                return _domains.TryGetValue(request[1], out variables)
                    ? variables.Keys.ToArray()
                    : new[] { "error object-non-existent " + request[1] };
            if (request.Length == 3 && request[0] == "GetVariableAccessAttributes")
                return _domains.TryGetValue(request[1], out variables) && variables.TryGetValue(request[2], out type) && type != null
                    ? new[] { type }
                    : new[] { "error object-non-existent " + request[1] + "/" + request[2] };
            return new[] { "error service-not-supported " + string.Join(" ", request) };
        }

        public void Dispose()
        {
            _listener.Stop();
        }
    }
}
