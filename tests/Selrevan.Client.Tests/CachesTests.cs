/*
 * Builds a GlobalDataService over a SelrevanContainer that holds an INetworkService and
 * Credentials, then checks what its refresh and Init methods leave in the typed caches. Two tests
 * talk to a CenterServer started by CenterServerFixture; the third uses a TcpNetwork that was
 * never connected, to show what an unanswered load leaves behind. The calls follow a fixed order:
 * InitNetWork first, then the refresh and Init methods, and only then the getters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selrevan.Client.Framework;
using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.Plugins.UserManage.Entity;
using Xunit;

namespace Selrevan.Client.Tests
{
    /// <summary>
    /// GlobalDataService loading its caches from the center server stand-in.
    /// </summary>
    public class CachesTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own server on a free
        /// port, stopped again by Dispose.
        /// </summary>
        private readonly CenterServerFixture fixture = new CenterServerFixture();

        public void Dispose()
        {
            fixture.Dispose();
        }

        [Fact]
        public void StartUpLoadsFillTheTypedCaches()
        {
            // NewService logs in as U002, and the rights checked below are the ones the test
            // expects the server data to grant that user.
            GlobalDataService service = NewService(fixture.Connect());

            // What MainWindow.InitGlobalDataService(true) and InitCache run for NormalCache and LocalCache.
            service.InitNetWork();
            foreach (GlobalDataEnum kind in new[] { GlobalDataEnum.DIC_ITEM, GlobalDataEnum.INFO_SERVICE, GlobalDataEnum.NORMAL_CACHE,
                GlobalDataEnum.LOCAL_CACHE, GlobalDataEnum.ALC_CACHE, GlobalDataEnum.IGNORE_URL, GlobalDataEnum.SYSTEM_PARAM,
                GlobalDataEnum.FUNCTION_RESOURCE })
            {
                service.RefreshGlobalData(kind);
            }
            // Device groups load through their own call with a 0 argument; GroupManageLists
            // further down is read from this load.
            service.RefreshGlobalDataGroup(GlobalDataEnum.DEVICEGROUP_DATA, 0);
            service.RefreshGlobalDataMachineList();
            service.InitEventBlockList();
            service.InitDownAccessFailRecord();
            service.InitCancelAccessFailRecord();

            // GetCacheState is true here only because every load was answered;
            // LoadWithoutAnAnswerLeavesTheCacheStateFalse shows the other case.
            Assert.True(service.GetCacheState());
            GetFuncResourceRespInfo rights = (GetFuncResourceRespInfo)service.GetGlobalData(GlobalDataEnum.FUNCTION_RESOURCE);
            // Both bits of 33 (1 and 32) must be set: a priv of 35 passes, but 32 or 1 alone
            // fails.
            Assert.Contains(rights.body, right => right.rescode == "EventQuery" && (right.priv & 33) == 33);
            Assert.DoesNotContain(rights.body, right => right.rescode == "UserManage");
            GetDictionaryRespInfo dictionary = (GetDictionaryRespInfo)service.GetGlobalData(GlobalDataEnum.Dictionary);
            Assert.Contains(dictionary.body, item => item.bindcode == "eventproperty" && item.datamember == "1" && item.c2 == "red");
            Assert.Contains(dictionary.body, item => item.bindcode == "eventtype");
            List<GroupEntity> groups = (List<GroupEntity>)service.GetGlobalData(GlobalDataEnum.GroupManageLists);
            Assert.Contains(groups, group => group.Id == "G01" && group.ParentID == "S01" && group.Level == 2);
            Assert.Contains(service.GetGlobalDataMachineList(), machine => machine.address == "1001" && machine.groupid == "G01" && machine.mactypeno == 1);
            // Assert.Same requires the active alarm list to be one held instance, not a new list
            // on each call.
            Assert.Same(service.GetActiveAlarmList(), service.GetActiveAlarmList());
            Assert.True(service.IsValid());
        }

        [Fact]
        public void StartUpDictionaryServesTheEventKindsWithoutAnotherRequest()
        {
            TcpNetwork network = fixture.Connect();
            GlobalDataService service = NewService(network);

            service.InitNetWork();
            // Only DIC_ITEM is loaded, and the network is closed before Dictionary and
            // DictionaryList are read, so those keys must return the same object without a new
            // request.
            service.RefreshGlobalData(GlobalDataEnum.DIC_ITEM);
            object loaded = service.GetGlobalData(GlobalDataEnum.DIC_ITEM);
            network.Close();

            Assert.IsType<GetDictionaryRespInfo>(loaded);
            Assert.Same(loaded, service.GetGlobalData(GlobalDataEnum.Dictionary));
            Assert.Same(loaded, service.GetGlobalData(GlobalDataEnum.DictionaryList));
            Assert.True(service.IsValid());
        }

        [Fact]
        public void LoadWithoutAnAnswerLeavesTheCacheStateFalse()
        {
            // The TcpNetwork is never connected, so the request gets no answer and the cache stays
            // empty.
            GlobalDataService service = NewService(new TcpNetwork());

            service.InitNetWork();
            service.RefreshGlobalData(GlobalDataEnum.FUNCTION_RESOURCE);

            Assert.False(service.GetCacheState());
            Assert.False(service.IsValid());
            Assert.Null(service.GetGlobalData(GlobalDataEnum.FUNCTION_RESOURCE));
        }

        /// <summary>
        /// Registers the two services the GlobalDataService constructor looks up by type.
        /// </summary>
        private static GlobalDataService NewService(INetworkService network)
        {
            SelrevanContainer container = new SelrevanContainer();
            container.AddService(typeof(INetworkService), network);
            container.AddService(typeof(Credentials), new Credentials { Id = "U002" });
            return new GlobalDataService(container);
        }
    }
}
