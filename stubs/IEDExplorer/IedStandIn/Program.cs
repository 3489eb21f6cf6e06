// Stand-in for an IEC 61850 IED: runs IedDevice on a loopback TCP port until Enter.
using System;
using System.IO;

namespace IedStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: IedStandIn <tcp port> [model file]");
                return 1;
            }
            var model = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IedStandIn.xml");
            using (var device = new IedDevice(int.Parse(args[0]), model))
            {
                Console.WriteLine("IED stand-in on 127.0.0.1:{0}", device.Port);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
