using System;
using System.Collections.Generic;
using System.IO;
using Selrevan.Client.Framework;
using Selrevan.Client.Stubs;

namespace Selrevan.Client.Tests
{
    /// <summary>
    /// The center server stand-in, in-process on 127.0.0.1 (any free port) with the shipped
    /// centerserver.json, and the TcpNetwork connections a test opens to it.
    /// </summary>
    public class CenterServerFixture : IDisposable
    {
        private readonly List<TcpNetwork> networks = new List<TcpNetwork>();

        public CenterServerFixture()
        {
            Server = new CenterServer(FindDataFile());
            Port = Server.Start(0);
        }

        public CenterServer Server { get; private set; }

        public int Port { get; private set; }

        /// <summary>
        /// A TcpNetwork connected to the stand-in; closed by Dispose.
        /// </summary>
        public TcpNetwork Connect()
        {
            TcpNetwork network = new TcpNetwork();
            networks.Add(network);
            if (!network.Connect("127.0.0.1", Port))
            {
                throw new InvalidOperationException("cannot connect to the center server stand-in");
            }
            return network;
        }

        public void Dispose()
        {
            foreach (TcpNetwork network in networks)
            {
                network.Close();
            }
            Server.Stop();
        }

        /// <summary>
        /// centerserver.json beside the test assembly (copied from the CenterServer project), else in
        /// stubs/CenterServer above it.
        /// </summary>
        private static string FindDataFile()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            if (File.Exists(Path.Combine(folder, "centerserver.json")))
            {
                return Path.Combine(folder, "centerserver.json");
            }
            for (DirectoryInfo directory = new DirectoryInfo(folder); directory != null; directory = directory.Parent)
            {
                string candidate = Path.Combine(directory.FullName, "stubs", "CenterServer", "centerserver.json");
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new FileNotFoundException("centerserver.json not found", "centerserver.json");
        }
    }
}
