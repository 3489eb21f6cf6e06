// Stands in for OpcNetApi.Com.dll (OpcCom.Factory): instead of a COM server on a host it reaches the
// stand-in OPC server (StandIn/), whose data file the appSettings key OpcStandInDataFile names.
using System;
using Opc;
using OpcStandIn;

namespace OpcCom
{
    public class Factory : Opc.Factory
    {
        public override IServer CreateInstance(URL url, ConnectData connectData)
        {
            switch (url.Scheme)
            {
                case "opcda":
                    return new StandInDaServer(StandInNamespace.Load(url));
                case "opchda":
                    return new StandInHdaServer(StandInNamespace.Load(url));
                default:
                    throw new NotSupportedException("The stand-in OPC server serves no " + url.Scheme + " servers.");
            }
        }
    }
}
