/*
 * Each test gets a fresh CenterServerFixture and reaches it through TcpNetwork: a login round
 * trip, BeginSend with a processor callback, Send timeouts, a pushed event caught by
 * CommunicationReceivedInterceptorEvent, and reconnection after the server stops and restarts.
 * Replies and events arrive on other threads, so each test waits on a ManualResetEventSlim for at
 * most Wait milliseconds and asserts that the wait succeeded; a lost reply then fails the test
 * instead of hanging it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Selrevan.Client.Common.Consts;
using Selrevan.Client.Framework;
using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.InfrastructureEntity.Protocol.System;
using Xunit;

namespace Selrevan.Client.Tests
{
    /// <summary>
    /// TcpNetwork against the center server stand-in (a fresh one for each test).
    /// </summary>
    public class NetworkTests : IDisposable
    {
        /// <summary>
        /// Upper bound, in milliseconds, for every wait on a reply or an event.
        /// </summary>
        private const int Wait = 5000;

        private readonly CenterServerFixture fixture = new CenterServerFixture();
        private readonly JsonSerializer serializer = new JsonSerializer();

        public void Dispose()
        {
            fixture.Dispose();
        }

        [Fact]
        public void LoginWithTheRightPasswordSucceedsAndTheLicenceIsRefused()
        {
            LoginRespInfo reply = Login(fixture.Connect(), "admin", "admin123", "");
            Assert.Equal((int)StatEnum.Success, reply.head.stat);
            Assert.Equal((int)ResponseCode.Success, reply.head.retcode);
            Assert.Equal("U001", reply.body.id);
            Assert.Equal("S01", reply.body.staid);
            Assert.Equal("北区站", reply.body.staname);
            // The test only requires a nonzero Licinfo.mode, which its name reads as the licence
            // being refused.
            Assert.NotEqual(0, reply.body.Licinfo.mode);
        }

        [Fact]
        public void BeginSendCallbackGetsTheReplyWithTheRequestSeq()
        {
            GetSysVersionReqInfo request = new GetSysVersionReqInfo();
            request.body.cond.iscurrentver = 1;
            ISelrevanMessageProcessor processor = new SelrevanMessageProcessorFactory().CreateInstance();
            processor.Request = request;
            string received = null;
            ManualResetEventSlim replied = new ManualResetEventSlim();
            processor.ResponseProcessorMessageEvent = p =>
            {
                received = p.Response;
                replied.Set();
            };
            // The request has no seq before this call; the check below shows BeginSend fills one
            // in and the reply echoes it, which is how a reply is matched to its request.
            fixture.Connect().BeginSend(processor);

            Assert.True(replied.Wait(Wait));
            Assert.False(string.IsNullOrEmpty(request.head.seq));
            // The callback gets the raw JSON reply, so it is deserialized here to check its head
            // and body.
            GetSysVersionRespInfo reply = serializer.Deserializ<GetSysVersionRespInfo>(received);
            Assert.Equal(request.head.seq, reply.head.seq);
            Assert.Equal(GetSysVersionRespInfo.GetIFC(), reply.head.fc);
            Assert.Equal(ProtocolBase.Protocol_Type.Response, reply.head.type);
            Assert.Equal("1.2.0", Assert.Single(reply.body.vers).ver);
        }

        [Fact]
        public void SendReportsTimeoutWhenNoReplyComes()
        {
            // This listener is never accepted from or read, so the connection succeeds but no
            // reply ever comes.
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            TcpNetwork network = new TcpNetwork();
            try
            {
                GetAlarmActiveRespInfo reply = null;
                // Before Connect, Send returns Disconnected instead of waiting out its 300 ms.
                Assert.Equal(ClientSyncMessageStatCode.__ClientSyncMessageDisconnected, network.Send(new GetAlarmActiveReqInfo(), ref reply, 300));
                Assert.True(network.Connect("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port));
                // Once connected to the silent listener, the same Send waits 300 ms and reports
                // Timeout.
                Assert.Equal(ClientSyncMessageStatCode.__ClientSyncMessageTimeout, network.Send(new GetAlarmActiveReqInfo(), ref reply, 300));
            }
            finally
            {
                network.Close();
                silent.Stop();
            }
        }

        [Fact]
        public void PushedEventReachesTheInterceptorAsStatNotify()
        {
            TcpNetwork network = fixture.Connect();
            ProtocolBase intercepted = null;
            ManualResetEventSlim received = new ManualResetEventSlim();
            network.CommunicationReceivedInterceptorEvent += (protocolBase, json) =>
            {
                if (protocolBase.head.fc == "rs_stat_notify")
                {
                    intercepted = protocolBase;
                    received.Set();
                }
            };
            // One round trip first, so that the server has taken the connection.
            GetSysVersionRespInfo versions = null;
            Assert.Equal(ClientSyncMessageStatCode.__ClientSyncMessageSuccess, network.Send(new GetSysVersionReqInfo(), ref versions, Wait));

            // The test expects the push to reach exactly one connection, the one opened above.
            // Further down it expects the server to fill macid and macname for address 1003#2 from
            // its data.
            Assert.Equal(1, fixture.Server.Notify("1003#2", 1, 3, "smoke on floor 3"));

            Assert.True(received.Wait(Wait));
            StatNotifyRespInfo notify = Assert.IsType<StatNotifyRespInfo>(intercepted);
            Assert.Equal(ProtocolBase.Protocol_Type.StatNotify, notify.head.type);
            Assert.Equal("1003#2", notify.body.addr);
            Assert.Equal("M003", notify.body.macid);
            Assert.Equal("二号楼烟感", notify.body.macname);
            Assert.Equal("smoke on floor 3", notify.body.eventdescr);
            Assert.Equal(1, notify.body.eventproperty);
            Assert.Equal(3, notify.body.level);
        }

        [Fact]
        public void StoppedServerRaisesDisabledAndRestartedServerReconnects()
        {
            TcpNetwork network = fixture.Connect();
            // A short retry interval lets reconnection happen well inside Wait.
            network.ReconnectInterval = 200;
            ManualResetEventSlim disabled = new ManualResetEventSlim();
            ManualResetEventSlim succeeded = new ManualResetEventSlim();
            network.ConnectionDisabledEvent += n => disabled.Set();
            network.ConnectionSucceedEvent += n => succeeded.Set();

            fixture.Server.Stop();
            Assert.True(disabled.Wait(Wait));
            Assert.False(network.IsOpen);

            fixture.Server.Start(fixture.Port);
            Assert.True(succeeded.Wait(Wait));
            Assert.True(network.IsOpen);
            Assert.Equal("127.0.0.1:" + fixture.Port, network.ConnectionString);
        }

        /// <summary>
        /// Sends login_req as MainWindow.SendAuthenInfo builds it and waits for the reply.
        /// </summary>
        private LoginRespInfo Login(TcpNetwork network, string userCode, string password, string authcode)
        {
            LoginReqInfo loginReqInfo = new LoginReqInfo();
            loginReqInfo.head.fc = "login_req";
            loginReqInfo.head.type = ProtocolBase.Protocol_Type.Null;
            loginReqInfo.body.ucode = userCode;
            loginReqInfo.body.pwd = password;
            loginReqInfo.body.systembizversion = CommonConst.SystemBizVersion;
            // An empty authcode is sent as "FFFF".
            loginReqInfo.body.authcode = string.IsNullOrEmpty(authcode) ? "FFFF" : authcode;
            ISelrevanMessageProcessor processor = new SelrevanMessageProcessorFactory().CreateInstance();
            processor.Request = loginReqInfo;
            ManualResetEventSlim replied = new ManualResetEventSlim();
            processor.ResponseProcessorMessageEvent = p => replied.Set();
            network.BeginSend(processor);
            Assert.True(replied.Wait(Wait));
            // Reading only the head first makes a reply of the wrong kind fail on its fc before
            // the full LoginRespInfo is read.
            Assert.Equal("login_resp", serializer.Deserializ<ProtocolBase>(processor.Response).head.fc);
            return serializer.Deserializ<LoginRespInfo>(processor.Response);
        }
    }
}
