/*
 * Tests the plug-in registry reader, the plug-in manager's load and unload cycle, and the
 * container's service calls and bus events. Each test instance writes a registry file and an empty
 * Present.dll into a fresh temp folder, then points the static
 * PluginRegisterFilePathManager.assemblyInstallConfigPath at it, so registry lookups that take no
 * folder read that file. Dispose restores the saved path and deletes the folder. The manager tests
 * load real types from the test's base directory: the AlarmHandleUser entry and RecordingPlugin
 * below, which keeps every bus event it is handed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Selrevan.Client.Framework;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.IFramework;
using Xunit;

namespace Selrevan.Client.Tests
{
    /// <summary>
    /// The plug-in registry and manager, over a registry written to a temp folder (the plug-in
    /// folder is pointed there while the tests run).
    /// </summary>
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" form gives every test instance its own folder, since xUnit builds one
        /// class instance per test.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "PluginTests" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured when the field is initialized, before the constructor body overwrites the
        /// static path, so Dispose can put it back.
        /// </summary>
        private readonly string savedFolder = PluginRegisterFilePathManager.assemblyInstallConfigPath;

        public PluginTests()
        {
            Directory.CreateDirectory(folder);
            // The empty file only has to exist: the test expects GetPluginListFromPath to keep
            // "Present" and drop "Missing", whose Missing.dll is never written.
            File.WriteAllText(Path.Combine(folder, "Present.dll"), string.Empty);
            // Four plug-ins, one group and one monitor plug-in. Only the first two entries carry a
            // path, set to the test's base directory, so the manager can load their types from
            // there.
            File.WriteAllText(Path.Combine(folder, PluginRegisterDiscover.RegisterFileName),
                "<PluginRegister><Plugins>" +
                "<Plugin name=\"AlarmHandleUser\" class=\"Selrevan.Client.Plat.Entity.AlarmHandleUser\" assembly=\"Selrevan.Client.Plat.exe\" path=\"" + AppDomain.CurrentDomain.BaseDirectory + "\" title=\"Alarm\" description=\"Handling\" defaultstartup=\"true\" background=\"true\" rescode=\"R1\" order=\"3\" group=\"G1\"/>" +
                "<Plugin name=\"Recording\" class=\"Selrevan.Client.Tests.RecordingPlugin\" assembly=\"Selrevan.Client.Tests.dll\" path=\"" + AppDomain.CurrentDomain.BaseDirectory + "\" title=\"Recording\"/>" +
                "<Plugin name=\"Present\" class=\"X.Present\" assembly=\"Present.dll\" title=\"Present\"/>" +
                "<Plugin name=\"Missing\" class=\"X.Missing\" assembly=\"Missing.dll\" title=\"Missing\"/>" +
                "</Plugins><Groups><Group name=\"G1\" title=\"Group one\"/></Groups>" +
                "<MonitorPlugins><MonitorPlugin name=\"M1\" title=\"Monitor\" issidwin=\"true\"/></MonitorPlugins></PluginRegister>");
            // Set last, after the registry file is complete, so lookups never see a half-written
            // folder.
            PluginRegisterFilePathManager.assemblyInstallConfigPath = folder;
        }

        public void Dispose()
        {
            // Restored before the delete, because a test such as the shipped-registry one may have
            // moved the static path elsewhere.
            PluginRegisterFilePathManager.assemblyInstallConfigPath = savedFolder;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void RegistryIsRead()
        {
            PluginEntity plugin = PluginRegisterDiscover.GetPlugin("AlarmHandleUser");
            Assert.Equal("Selrevan.Client.Plat.Entity.AlarmHandleUser", plugin.PluginClassName);
            Assert.Equal("Selrevan.Client.Plat.exe", plugin.AssemblyName);
            Assert.Equal("Alarm", plugin.Title);
            Assert.True(plugin.DefaultStartup);
            Assert.True(plugin.IsBackGrounder);
            Assert.Equal("R1", plugin.PrivResCode);
            Assert.Equal(3, plugin.Seq);
            Assert.Equal("G1", plugin.Group);
            Assert.Null(PluginRegisterDiscover.GetPlugin("Unknown"));
            // GetPluginList returns all four entries, whether or not their assembly file exists.
            Assert.Equal(4, PluginRegisterDiscover.GetPluginList(folder).Count);
            Assert.Contains(PluginRegisterDiscover.GetPluginListFromPath(folder), p => p.PluginName == "Present");
            Assert.DoesNotContain(PluginRegisterDiscover.GetPluginListFromPath(folder), p => p.PluginName == "Missing");
            // The group list yields one entry whose Value is the group's title.
            Assert.Equal("Group one", Assert.Single(PluginRegisterDiscover.GetPluginGroupList()).Value);
            MonitorPluginEntity monitor = Assert.Single(PluginRegisterDiscover.GetMonitorVersionPlugins());
            Assert.True(monitor.IsSIDWIN);
            Assert.Equal("Monitor", monitor.PluginTitle);
        }

        [Fact]
        public void ShippedRegistryHasTheLoginPluginAndABigScreenEntry()
        {
            // Walks five levels up from the build output folder to the repository's src/Plugins,
            // so this depends on the output layout.
            string shipped = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "..", "src", "Plugins");
            Assert.True(PluginRegisterDiscover.GetPluginList(shipped).Exists(p => p.PluginName == "UserAuthentication" && p.IsBackGrounder));
            // The shipped monitor lookup reads through the static path; Dispose resets it.
            PluginRegisterFilePathManager.assemblyInstallConfigPath = shipped;
            Assert.Contains(PluginRegisterDiscover.GetMonitorVersionPlugins(), m => m.IsSIDWIN);
        }

        [Fact]
        public void ManagerLoadsUnloadsAndReloadsAPlugin()
        {
            SelrevanContainer container = new SelrevanContainer();
            PluginManager manager = new PluginManager(container);
            // An unregistered name returns false rather than throwing.
            Assert.False(manager.LoadPlugin("Unknown"));

            Assert.True(manager.LoadPlugin("AlarmHandleUser"));
            Assert.True(manager.IsContainsLoadedPlugin("AlarmHandleUser"));
            object first = manager.GetPluginInstance("AlarmHandleUser");
            // The manager gives the new instance the container passed to its constructor, and the
            // registry name as its Name.
            Assert.Same(container, ((IApplicationProvider)first).Application);
            Assert.Equal("AlarmHandleUser", ((IPlugin)first).Name);

            manager.UnLoadPlugin("AlarmHandleUser");
            Assert.False(manager.IsContainsLoadedPlugin("AlarmHandleUser"));
            Assert.Null(manager.GetPluginInstance("AlarmHandleUser"));

            Assert.True(manager.LoadPlugin("AlarmHandleUser"));
            // Reloading after an unload builds a new instance instead of reusing the first.
            Assert.NotSame(first, manager.GetPluginInstance("AlarmHandleUser"));
        }

        [Fact]
        public void CallServiceReachesARegisteredService()
        {
            SelrevanContainer container = new SelrevanContainer();
            // A service is a delegate over an object array; here 3 becomes 6.
            container.RegisterService("Twice", args => (int)args[0] * 2);
            object fromCallback = null;
            // The result is both returned and handed to the callback.
            Assert.Equal(6, container.CallService("Twice", new object[] { 3 }, result => fromCallback = result));
            Assert.Equal(6, fromCallback);
            // ServiceDispatch reaches the same registration: 4 gives 8, with no callback.
            Assert.Equal(8, container.ServiceDispatch.Call("Twice", new object[] { 4 }, null));
            // An unregistered service name returns null.
            Assert.Null(container.CallService("Unknown", new object[0], null));
        }

        [Fact]
        public void BusEventReachesItsSubscriber()
        {
            SelrevanContainer container = new SelrevanContainer();
            Hashtable received = null;
            container.PlatBusEventRised += param => received = param;
            Hashtable sent = new Hashtable { { "Command", "Test" } };
            container.RaisePlatBusEvent(sent);
            // The subscriber gets the same Hashtable reference that was raised.
            Assert.Same(sent, received);
        }

        [Fact]
        public void ManagerHandsABusEventToTheLoadedPlugins()
        {
            SelrevanContainer container = new SelrevanContainer();
            PluginManager manager = new PluginManager(container);
            Assert.True(manager.LoadPlugin("Recording"));
            Hashtable sent = new Hashtable { { "Command", "Test" } };

            // Loaded plug-ins receive the event through OnPlatBusEventProcess.
            container.RaisePlatBusEvent(sent);

            Assert.Same(sent, Assert.Single(((RecordingPlugin)manager.GetPluginInstance("Recording")).Received));
        }
    }

    /// <summary>
    /// A plug-in that keeps the bus events it is handed.
    /// </summary>
    public class RecordingPlugin : IPlugin
    {
        /// <summary>
        /// Public so the test can read, in arrival order, the events the manager handed over.
        /// </summary>
        public readonly List<Hashtable> Received = new List<Hashtable>();

        /// <summary>
        /// The lifecycle events are declared to satisfy IPlugin but are never raised.
        /// </summary>
        public event EventHandler<EventArgs> Loading;

        public event EventHandler<EventArgs> Loaded;

        public event EventHandler<EventArgs> UnLoading;

        public event EventHandler<EventArgs> UnLoaded;

        public string Name { get; set; }

        public System.Configuration.Configuration Config { get; set; }

        public PluginStatus Status { get; set; }

        /// <summary>
        /// Reports the plug-in as non-UI.
        /// </summary>
        public bool IsUIPlugin
        {
            get { return false; }
        }

        public void Load()
        {
        }

        public void Show()
        {
        }

        public void UnShow()
        {
        }

        public void UnLoad()
        {
        }

        public void OnPlatBusEventProcess(Hashtable param)
        {
            // Stores the same reference, so the test can check it with Assert.Same.
            Received.Add(param);
        }
    }
}
