// Stand-in for the center server, which is not part of this project (no registry here serves it): it
// answers the client's requests from the data file centerserver.json and pushes the events it is told to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Stubs
{
    /// <summary>
    /// The center server stand-in: TCP on 127.0.0.1, one JSON message per line, replies computed from
    /// its data and the request. Handlers are registered per function code by the partial files.
    /// </summary>
    public partial class CenterServer
    {
        private static readonly Encoding utf8 = new UTF8Encoding(false);

        private readonly object sync = new object();
        private readonly JObject data;
        private readonly Dictionary<string, Func<ClientConnection, JObject, ProtocolBase>> handlers = new Dictionary<string, Func<ClientConnection, JObject, ProtocolBase>>();
        private readonly List<ClientConnection> connections = new List<ClientConnection>();
        private TcpListener listener;

        public CenterServer(string dataFilePath)
            : this(JObject.Parse(File.ReadAllText(dataFilePath, Encoding.UTF8)))
        {
        }

        public CenterServer(JObject data)
        {
            this.data = data;
            AddLoginHandlers();
            AddSystemHandlers();
            AddMapIconGroupHandlers();
            AddMachinesHandlers();
            AddEventsHandlers();
            AddCachesHandlers();
        }

        /// <summary>
        /// Where the server tells what it does (null: silent).
        /// </summary>
        public TextWriter Log { get; set; }

        /// <summary>
        /// Listens on 127.0.0.1:port (0: any free port) and returns the bound port.
        /// </summary>
        public int Start(int port)
        {
            TcpListener newListener = new TcpListener(IPAddress.Loopback, port);
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                // Lets a restart bind the port again while closed connections are still in TIME_WAIT.
                newListener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            }
            newListener.Start();
            lock (sync)
            {
                listener = newListener;
            }
            Thread acceptThread = new Thread(() => Accept(newListener));
            acceptThread.IsBackground = true;
            acceptThread.Start();
            return ((IPEndPoint)newListener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Stops listening and closes every connection.
        /// </summary>
        public void Stop()
        {
            List<ClientConnection> closing;
            lock (sync)
            {
                if (listener != null)
                {
                    listener.Stop();
                    listener = null;
                }
                closing = new List<ClientConnection>(connections);
                connections.Clear();
            }
            foreach (ClientConnection connection in closing)
            {
                connection.Client.Close();
            }
            WriteLog("stopped");
        }

        private void Accept(TcpListener acceptListener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = acceptListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ClientConnection connection = new ClientConnection(client);
                lock (sync)
                {
                    if (listener != acceptListener)
                    {
                        // Accepted while Stop ran: Stop has already closed the others.
                        client.Close();
                        return;
                    }
                    connections.Add(connection);
                }
                WriteLog("client connected: " + client.Client.RemoteEndPoint);
                Thread serveThread = new Thread(() => Serve(connection));
                serveThread.IsBackground = true;
                serveThread.Start();
            }
        }

        private void Serve(ClientConnection connection)
        {
            try
            {
                StreamReader reader = new StreamReader(connection.Client.GetStream(), utf8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        connection.Send(Handle(connection, line));
                    }
                }
            }
            catch (Exception)
            {
                // The connection was dropped or closed by Stop.
            }
            lock (sync)
            {
                connections.Remove(connection);
            }
            connection.Client.Close();
            WriteLog("client disconnected");
        }

        /// <summary>
        /// Answers one request line: the reply carries its seq, fc with _resp, type Response, stat 0 and
        /// the handler's retcode; an unknown fc or a malformed request gets stat 1 and the reason in desc.
        /// </summary>
        private string Handle(ClientConnection connection, string line)
        {
            JObject request;
            string fc;
            string seq;
            string desc;
            try
            {
                request = JObject.Parse(line);
                JObject head = (JObject)request["head"];
                fc = (string)head["fc"];
                seq = (string)head["seq"];
                desc = (string)head["desc"];
            }
            catch (Exception ex)
            {
                WriteLog("malformed request: " + line);
                return Failed(null, null, "malformed request: " + ex.Message);
            }
            Func<ClientConnection, JObject, ProtocolBase> handler;
            if (fc == null || !handlers.TryGetValue(fc, out handler))
            {
                WriteLog("unknown function code: " + fc);
                return Failed(fc, seq, "unknown function code: " + fc);
            }
            ProtocolBase reply;
            try
            {
                reply = handler(connection, request);
            }
            catch (Exception ex)
            {
                WriteLog(string.Format("malformed {0}: {1}", fc, ex.Message));
                return Failed(fc, seq, "malformed request: " + ex.Message);
            }
            FillReplyHead(reply, fc, seq, (int)StatEnum.Success);
            if (reply.head.desc == null)
            {
                reply.head.desc = desc;
            }
            WriteLog(string.Format("{0} -> retcode {1}", fc, reply.head.retcode));
            return JsonConvert.SerializeObject(reply);
        }

        private string Failed(string fc, string seq, string reason)
        {
            ProtocolBase reply = new ProtocolBase();
            FillReplyHead(reply, fc, seq, (int)StatEnum.Failed);
            reply.head.desc = reason;
            return JsonConvert.SerializeObject(reply);
        }

        private static void FillReplyHead(ProtocolBase reply, string fc, string seq, int stat)
        {
            reply.head.fc = fc != null && fc.EndsWith("_req") ? fc.Substring(0, fc.Length - 4) + "_resp" : fc;
            reply.head.type = ProtocolBase.Protocol_Type.Response;
            reply.head.seq = seq;
            reply.head.stat = stat;
            reply.head.time = Now();
        }

        private int Broadcast(string line)
        {
            List<ClientConnection> receivers;
            lock (sync)
            {
                receivers = new List<ClientConnection>(connections);
            }
            foreach (ClientConnection connection in receivers)
            {
                connection.Send(line);
            }
            return receivers.Count;
        }

        /// <summary>
        /// The rows of a data section (an array of objects); none when the section is missing.
        /// </summary>
        private IEnumerable<JObject> Rows(string section)
        {
            JArray rows = data[section] as JArray;
            return rows == null ? Enumerable.Empty<JObject>() : rows.OfType<JObject>();
        }

        private JObject FindRow(string section, string key, string value)
        {
            return Rows(section).FirstOrDefault(row => (string)row[key] == value);
        }

        private static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }

        private void WriteLog(string message)
        {
            TextWriter log = Log;
            if (log != null)
            {
                log.WriteLine(message);
            }
        }

        /// <summary>
        /// One connected client and the user that logged in on it.
        /// </summary>
        private class ClientConnection
        {
            public ClientConnection(TcpClient client)
            {
                Client = client;
            }

            public TcpClient Client { get; private set; }

            public string UserId { get; set; }

            public void Send(string line)
            {
                byte[] bytes = utf8.GetBytes(line + "\n");
                try
                {
                    NetworkStream stream = Client.GetStream();
                    lock (stream)
                    {
                        stream.Write(bytes, 0, bytes.Length);
                    }
                }
                catch (Exception)
                {
                    // The reading thread notices the dropped connection and removes it.
                }
            }
        }
    }
}
