// Stand-in for the licence activation server (see Server.cs): runs it from the command line.
// Usage: ActivationServer.exe [port [seconds]]   (defaults: 8731, 600)
using System;
using System.Threading;

namespace ActivationServerStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8731;
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 600;
            using (Server server = Server.Start(port, TimeSpan.FromSeconds(seconds)))
            {
                Console.WriteLine("Activation server stand-in on 127.0.0.1:{0} for {1} s (refuses everything)", server.Port, seconds);
                Thread.Sleep(TimeSpan.FromSeconds(seconds));
            }
            return 0;
        }
    }
}
