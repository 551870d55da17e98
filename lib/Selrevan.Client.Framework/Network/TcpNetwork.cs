/*
 * Keeps at most one TcpClient at a time, guarded by a generation counter that Connect and Close
 * increment so that stale Open, reader and reconnect threads notice they are obsolete. Write turns
 * a request into one UTF-8 JSON line, registers a PendingReply under head.seq and writes it. Each
 * connection's background reader parses incoming lines, raises the three receive events, then
 * hands the line to the matching entry, either waking a blocked Send or queuing a processor
 * callback. When the reader ends for the current client, Dropped fails the waiting Sends, raises
 * ConnectionDisabledEvent and starts a loop that retries Open while the generation is unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Selrevan.Client.Common.Log;
using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// TCP connection to the center server: one JSON message per line (UTF-8, LF), replies matched to
    /// requests by head.seq. After a drop it reconnects to the same address in the background until Close().
    /// </summary>
    public class TcpNetwork : INetworkService
    {
        /// <summary>
        /// Static, so seq numbers are unique across every TcpNetwork in the process; Interlocked
        /// makes the first value "1" and keeps increments safe from any thread.
        /// </summary>
        private static long lastSeq;
        /// <summary>
        /// false omits the byte-order mark, so no BOM bytes are written ahead of the first JSON
        /// line.
        /// </summary>
        private static readonly Encoding utf8 = new UTF8Encoding(false);

        /// <summary>
        /// Guards client, generation, ip, port and pendingReplies; socket I/O and event handlers
        /// run outside it.
        /// </summary>
        private readonly object sync = new object();
        private readonly JsonSerializer serializer = new JsonSerializer();
        /// <summary>
        /// An entry lives from Write until its reply arrives, its Send times out, the write fails
        /// or the connection is released.
        /// </summary>
        private readonly Dictionary<string, PendingReply> pendingReplies = new Dictionary<string, PendingReply>();
        private TcpClient client;
        /// <summary>
        /// Threads capture this value when they start and stop once it has changed.
        /// </summary>
        private int generation;
        private string ip;
        private int port;

        public TcpNetwork()
        {
            ReconnectInterval = 2000;
        }

        public event ConnectionSucceedHandler ConnectionSucceedEvent;

        public event ConnectionDisabledHandler ConnectionDisabledEvent;

        public event CommunicationReceivedEventHandler CommunicationReceivedEvent;

        public event CommunicationReceivedObjectEventHandler CommunicationReceivedObjectEvent;

        public event CommunicationReceivedInterceptorHandler CommunicationReceivedInterceptorEvent;

        /// <summary>
        /// Milliseconds between two reconnect attempts after a drop.
        /// </summary>
        public int ReconnectInterval { get; set; }

        public bool IsOpen
        {
            get
            {
                lock (sync)
                {
                    // Connected reflects the socket's state as of its last I/O, so this can read
                    // true until a read or write actually fails.
                    return client != null && client.Connected;
                }
            }
        }

        public string ConnectionString
        {
            get
            {
                lock (sync)
                {
                    // Before any Connect, ip is null and port is 0, so this gives ":0".
                    return string.Format("{0}:{1}", ip, port);
                }
            }
        }

        /// <summary>
        /// Closes the current connection, if any, and opens one to ip:port. Raises ConnectionSucceedEvent
        /// and returns true when it opens.
        /// </summary>
        public bool Connect(string ip, int port)
        {
            int myGeneration;
            TcpClient oldClient;
            lock (sync)
            {
                // The increment makes a running Reconnect loop exit at its next check, and makes
                // an Open still in progress discard its socket.
                generation++;
                myGeneration = generation;
                oldClient = client;
                client = null;
                this.ip = ip;
                this.port = port;
            }
            // Closing ends the old reader, which then finds client no longer equal to its own and
            // returns without raising ConnectionDisabledEvent.
            CloseClient(oldClient);
            // Sends still waiting on the old connection wake with a null Response and report
            // Disconnected.
            ReleasePendingReplies();
            // Open blocks until the connect finishes. When it fails, no reconnect loop is started;
            // retries only follow a drop.
            if (!Open(myGeneration))
            {
                return false;
            }
            RaiseConnectionSucceed();
            return true;
        }

        /// <summary>
        /// Closes the connection and stops reconnecting; raises no event.
        /// </summary>
        public void Close()
        {
            TcpClient oldClient;
            lock (sync)
            {
                // The increment stops any Reconnect loop, and clearing client makes the reader's
                // exit silent.
                generation++;
                oldClient = client;
                client = null;
            }
            CloseClient(oldClient);
            ReleasePendingReplies();
        }

        public void BeginSend(ISelrevanMessageProcessor processor)
        {
            // With no Done event, the reply goes to the processor's callback. If the write fails,
            // the failure is only logged and the callback never runs.
            PendingReply pending = new PendingReply();
            pending.Processor = processor;
            if (!Write(processor.Request, pending))
            {
                WinLog.WriteError(string.Format("TcpNetwork: {0} not sent, the connection is closed.", processor.Request.head.fc));
            }
        }

        public ClientSyncMessageStatCode Send<TReq, TResp>(TReq request, ref TResp response, int timeoutMs)
        {
            ProtocolBase protocolBase = request as ProtocolBase;
            if (protocolBase == null)
            {
                throw new ArgumentException("The request is not a ProtocolBase.", "request");
            }
            PendingReply pending = new PendingReply();
            pending.Done = new ManualResetEventSlim(false);
            if (!Write(protocolBase, pending))
            {
                return ClientSyncMessageStatCode.__ClientSyncMessageDisconnected;
            }
            // Wait returns false only on timeout. Dispatch sets Done with a Response, while
            // ReleasePendingReplies sets it without one.
            bool replied = pending.Done.Wait(timeoutMs);
            lock (sync)
            {
                PendingReply registered;
                // The entry is removed only if it is still this Send's, because on a timeout it
                // remains, and a caller-set seq reused by another request may have replaced it.
                if (pendingReplies.TryGetValue(protocolBase.head.seq, out registered) && registered == pending)
                {
                    pendingReplies.Remove(protocolBase.head.seq);
                }
            }
            if (!replied)
            {
                return ClientSyncMessageStatCode.__ClientSyncMessageTimeout;
            }
            // A null Response means the entry was released by Connect, Close or a drop rather than
            // answered.
            if (pending.Response == null)
            {
                return ClientSyncMessageStatCode.__ClientSyncMessageDisconnected;
            }
            // The whole reply line is parsed again, this time as the caller's response type.
            response = serializer.Deserializ<TResp>(pending.Response);
            return ClientSyncMessageStatCode.__ClientSyncMessageSuccess;
        }

        private bool Write(ProtocolBase request, PendingReply pending)
        {
            // A seq set by the caller is kept; otherwise the request object itself gets the next
            // counter value, such as "42".
            if (string.IsNullOrEmpty(request.head.seq))
            {
                request.head.seq = Interlocked.Increment(ref lastSeq).ToString();
            }
            // Newtonsoft's default formatting writes the object on one line, and the appended "\n"
            // is the frame boundary that the reader's ReadLine splits on.
            byte[] bytes = utf8.GetBytes(serializer.Serialize(request) + "\n");
            TcpClient current;
            lock (sync)
            {
                current = client;
                if (current == null)
                {
                    return false;
                }
                // The entry is registered before the write, so a reply that arrives at once still
                // finds it.
                pendingReplies[request.head.seq] = pending;
            }
            try
            {
                NetworkStream stream = current.GetStream();
                // Locking the stream keeps two concurrent writers from interleaving the bytes of
                // their lines.
                lock (stream)
                {
                    stream.Write(bytes, 0, bytes.Length);
                }
                return true;
            }
            catch (Exception ex)
            {
                WinLog.WriteError("TcpNetwork: send failed: " + ex.Message);
                lock (sync)
                {
                    pendingReplies.Remove(request.head.seq);
                }
                // The reader thread then sees the closed socket and handles the drop.
                CloseClient(current);
                return false;
            }
        }

        /// <summary>
        /// The connect runs outside the lock because it can block for a long time.
        /// </summary>
        private bool Open(int myGeneration)
        {
            string openIp;
            int openPort;
            lock (sync)
            {
                openIp = ip;
                openPort = port;
            }
            TcpClient newClient = new TcpClient();
            try
            {
                newClient.Connect(openIp, openPort);
            }
            catch (Exception ex)
            {
                newClient.Close();
                WinLog.WriteError(string.Format("TcpNetwork: cannot connect to {0}:{1}: {2}", openIp, openPort, ex.Message));
                return false;
            }
            lock (sync)
            {
                // If a Connect or Close ran during the connect, the new socket belongs to an
                // outdated generation and is closed unused.
                if (generation != myGeneration)
                {
                    newClient.Close();
                    return false;
                }
                client = newClient;
            }
            // Each client gets its own background reader, which captures that client and
            // generation.
            Thread reader = new Thread(() => Read(newClient, myGeneration));
            reader.IsBackground = true;
            reader.Start();
            return true;
        }

        private void Read(TcpClient readClient, int myGeneration)
        {
            try
            {
                StreamReader reader = new StreamReader(readClient.GetStream(), utf8);
                string line;
                // ReadLine returns null when the server closes the connection gracefully, which
                // ends the loop without an exception.
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Length > 0)
                    {
                        Dispatch(line);
                    }
                }
            }
            catch (Exception ex)
            {
                lock (sync)
                {
                    // A client that was replaced or cleared by Connect, Close or Dropped is left
                    // behind silently; only an error on the current client is logged and treated
                    // as a drop.
                    if (client != readClient)
                    {
                        return;
                    }
                }
                WinLog.WriteError("TcpNetwork: connection lost: " + ex.Message);
            }
            Dropped(readClient, myGeneration);
        }

        private void Dispatch(string line)
        {
            ProtocolBase protocolBase;
            try
            {
                // The line is first parsed only for its head. An rs_stat_notify line is parsed
                // again as StatNotifyRespInfo, so object subscribers receive that derived type.
                protocolBase = serializer.Deserializ<ProtocolBase>(line);
                if (protocolBase == null || protocolBase.head == null)
                {
                    WinLog.WriteError("TcpNetwork: message without head: " + line);
                    return;
                }
                if (protocolBase.head.fc == "rs_stat_notify")
                {
                    protocolBase = serializer.Deserializ<StatNotifyRespInfo>(line);
                }
            }
            catch (Exception ex)
            {
                WinLog.WriteError("TcpNetwork: unreadable message: " + ex.Message + ": " + line);
                return;
            }

            // The events fire in a fixed order: interceptor, text, object. Each is wrapped
            // separately so a throwing handler does not skip the rest, and all run on the reader
            // thread before reply matching.
            Raise(() =>
            {
                CommunicationReceivedInterceptorHandler handler = CommunicationReceivedInterceptorEvent;
                if (handler != null)
                {
                    handler(protocolBase, line);
                }
            });
            Raise(() =>
            {
                CommunicationReceivedEventHandler handler = CommunicationReceivedEvent;
                if (handler != null)
                {
                    handler(line);
                }
            });
            Raise(() =>
            {
                CommunicationReceivedObjectEventHandler handler = CommunicationReceivedObjectEvent;
                if (handler != null)
                {
                    handler(protocolBase);
                }
            });

            PendingReply pending = null;
            string seq = protocolBase.head.seq;
            // A message with no seq, or with a seq nobody is waiting for (for example after a
            // timeout), only reaches the events.
            if (!string.IsNullOrEmpty(seq))
            {
                lock (sync)
                {
                    if (pendingReplies.TryGetValue(seq, out pending))
                    {
                        pendingReplies.Remove(seq);
                    }
                }
            }
            if (pending == null)
            {
                return;
            }
            pending.Response = line;
            // Synchronous path: waking the waiter is enough, because Send deserializes
            // pending.Response itself.
            if (pending.Done != null)
            {
                pending.Done.Set();
                return;
            }
            ISelrevanMessageProcessor processor = pending.Processor;
            processor.Response = line;
            if (processor.ResponseProcessorMessageEvent != null)
            {
                // On a pool thread, so that a callback which sends and waits does not block this reader.
                ThreadPool.QueueUserWorkItem(state => Raise(() => processor.ResponseProcessorMessageEvent(processor)));
            }
        }

        private void Dropped(TcpClient droppedClient, int myGeneration)
        {
            lock (sync)
            {
                // Only the reader of the current client handles a drop; after Connect or Close has
                // replaced it, nothing happens.
                if (client != droppedClient)
                {
                    return;
                }
                client = null;
            }
            CloseClient(droppedClient);
            ReleasePendingReplies();
            Raise(() =>
            {
                ConnectionDisabledHandler handler = ConnectionDisabledEvent;
                if (handler != null)
                {
                    handler(this);
                }
            });
            // A separate thread runs the reconnect loop so that this reader thread can end.
            Thread reconnect = new Thread(() => Reconnect(myGeneration));
            reconnect.IsBackground = true;
            reconnect.Start();
        }

        private void Reconnect(int myGeneration)
        {
            while (true)
            {
                // The loop sleeps first, so with the default ReconnectInterval of 2000 the first
                // retry comes 2 seconds after the drop.
                Thread.Sleep(ReconnectInterval);
                lock (sync)
                {
                    if (generation != myGeneration)
                    {
                        return;
                    }
                }
                // Open reads the latest ip and port and checks the generation again under the lock
                // before adopting the socket.
                if (Open(myGeneration))
                {
                    RaiseConnectionSucceed();
                    return;
                }
            }
        }

        private void RaiseConnectionSucceed()
        {
            Raise(() =>
            {
                ConnectionSucceedHandler handler = ConnectionSucceedEvent;
                if (handler != null)
                {
                    handler(this);
                }
            });
        }

        /// <summary>
        /// Ends every Send still waiting: it reports the connection as lost.
        /// </summary>
        private void ReleasePendingReplies()
        {
            List<PendingReply> released;
            lock (sync)
            {
                // The entries are snapshotted and cleared under the lock, and the events are set
                // outside it.
                released = new List<PendingReply>(pendingReplies.Values);
                pendingReplies.Clear();
            }
            foreach (PendingReply pending in released)
            {
                // Entries from BeginSend have no Done event, so they are dropped without their
                // callback ever running.
                if (pending.Done != null)
                {
                    pending.Done.Set();
                }
            }
        }

        private static void CloseClient(TcpClient closingClient)
        {
            if (closingClient != null)
            {
                closingClient.Close();
            }
        }

        /// <summary>
        /// Every handler call is wrapped here, so a handler that throws is logged and does not end
        /// the reader, reconnect or pool thread that raised it.
        /// </summary>
        private static void Raise(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                WinLog.WriteError("TcpNetwork: event handler failed: " + ex);
            }
        }

        /// <summary>
        /// A PendingReply carries either Done, for a blocking Send, or Processor, for BeginSend;
        /// Response holds the matched reply line.
        /// </summary>
        private class PendingReply
        {
            public ISelrevanMessageProcessor Processor;

            public ManualResetEventSlim Done;

            public string Response;
        }
    }
}
