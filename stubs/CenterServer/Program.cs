// Stand-in for the center server, which is not part of this project (no registry here serves it): the
// console program around CenterServer, for running the client against it by hand.
using System;
using System.IO;
using System.Threading;

namespace Selrevan.Client.Stubs
{
    /// <summary>
    /// CenterServer.exe [port] (default 8800): serves the data file centerserver.json beside the exe and
    /// reads lines "notify &lt;addr&gt; &lt;eventproperty&gt; &lt;level&gt; &lt;text...&gt;" from standard input.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 8800;
            if (args.Length > 0 && !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: CenterServer.exe [port]");
                return 1;
            }
            string dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "centerserver.json");
            CenterServer server = new CenterServer(dataFile);
            server.Log = Console.Out;
            int boundPort = server.Start(port);
            Console.WriteLine("center server stand-in listening on 127.0.0.1:{0}, data {1}", boundPort, dataFile);
            Console.WriteLine("push an event: notify <addr> <eventproperty> <level> <text...>");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] parts = line.Split(new[] { ' ', '\t' }, 5, StringSplitOptions.RemoveEmptyEntries);
                int eventproperty;
                int level;
                if (parts.Length >= 4 && parts[0] == "notify" && int.TryParse(parts[2], out eventproperty) && int.TryParse(parts[3], out level))
                {
                    server.Notify(parts[1], eventproperty, level, parts.Length > 4 ? parts[4].Trim() : "");
                }
                else if (parts.Length > 0)
                {
                    Console.WriteLine("not understood; use: notify <addr> <eventproperty> <level> <text...>");
                }
            }
            Console.WriteLine("standard input closed; serving until the process is stopped");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
