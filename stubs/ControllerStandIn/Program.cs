// Stand-in for the controller device: runs StandInController on a loopback UDP port until Enter.
using System;

namespace ControllerStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: ControllerStandIn <udp port> [device number]");
                return 1;
            }
            byte device = args.Length > 1 ? byte.Parse(args[1]) : (byte)0;
            using (var controller = new StandInController(int.Parse(args[0]), device))
            {
                Console.WriteLine("controller stand-in on 127.0.0.1:{0}", controller.Port);
                Console.ReadLine();
            }
            return 0;
        }
    }
}
