// Stands in for OpcNetApi.Xml.dll (OpcXml.Factory): XML-DA over http. No XML-DA web service stands in
// here, so connecting through it fails.
using System;
using Opc;

namespace OpcXml
{
    public class Factory : Opc.Factory
    {
        public override IServer CreateInstance(URL url, ConnectData connectData)
        {
            throw new NotSupportedException("No XML-DA server stands in here: " + url);
        }
    }
}
