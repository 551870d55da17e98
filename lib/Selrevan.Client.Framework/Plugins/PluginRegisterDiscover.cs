using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Selrevan.Client.Common.Log;
using Selrevan.Client.Framework.Entity;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// Reads the plug-in registry, &lt;plug-in folder&gt;/PluginRegister.xml:
    /// &lt;PluginRegister&gt; with &lt;Plugins&gt;&lt;Plugin name class assembly path title description
    /// defaultstartup background rescode order group/&gt;, &lt;Groups&gt;&lt;Group name title/&gt; and
    /// &lt;MonitorPlugins&gt;&lt;MonitorPlugin name title issidwin/&gt;. The file is read on each call;
    /// a missing file gives empty lists.
    /// </summary>
    public static class PluginRegisterDiscover
    {
        public const string RegisterFileName = "PluginRegister.xml";

        /// <summary>The registry entry of that name in the plug-in folder, or null.</summary>
        public static PluginEntity GetPlugin(string pluginName)
        {
            return GetPluginList(PluginRegisterFilePathManager.assemblyInstallConfigPath).Find(p => p.PluginName == pluginName);
        }

        /// <summary>Every plug-in of the registry in that folder.</summary>
        public static List<PluginEntity> GetPluginList(string path)
        {
            return LoadRegister(path).Elements("Plugins").Elements("Plugin").Select(e => new PluginEntity
            {
                PluginName = (string)e.Attribute("name"),
                PluginClassName = (string)e.Attribute("class"),
                AssemblyName = (string)e.Attribute("assembly"),
                Path = (string)e.Attribute("path") ?? string.Empty,
                Title = (string)e.Attribute("title"),
                Description = (string)e.Attribute("description"),
                DefaultStartup = (bool?)e.Attribute("defaultstartup") ?? false,
                IsBackGrounder = (bool?)e.Attribute("background") ?? false,
                PrivResCode = (string)e.Attribute("rescode"),
                Seq = (int?)e.Attribute("order") ?? 0,
                Group = (string)e.Attribute("group")
            }).ToList();
        }

        /// <summary>The plug-ins of the registry in that folder whose assembly file is there.</summary>
        public static List<PluginEntity> GetPluginListFromPath(string path)
        {
            return GetPluginList(path).FindAll(p => File.Exists(Path.Combine(path, p.Path, p.AssemblyName)));
        }

        public static List<PluginGroupEntity> GetPluginGroupList()
        {
            return LoadRegister(PluginRegisterFilePathManager.assemblyInstallConfigPath).Elements("Groups").Elements("Group").Select(e => new PluginGroupEntity
            {
                Name = (string)e.Attribute("name"),
                Value = (string)e.Attribute("title")
            }).ToList();
        }

        /// <summary>The monitor-version entries; big-screen mode takes its caption from the one with issidwin true.</summary>
        public static List<MonitorPluginEntity> GetMonitorVersionPlugins()
        {
            return LoadRegister(PluginRegisterFilePathManager.assemblyInstallConfigPath).Elements("MonitorPlugins").Elements("MonitorPlugin").Select(e => new MonitorPluginEntity
            {
                PluginName = (string)e.Attribute("name"),
                PluginTitle = (string)e.Attribute("title"),
                IsSIDWIN = (bool?)e.Attribute("issidwin") ?? false
            }).ToList();
        }

        private static XElement LoadRegister(string path)
        {
            string file = Path.Combine(path, RegisterFileName);
            if (!File.Exists(file))
            {
                WinLog.WriteError("Plug-in registry not found: " + file);
                return new XElement("PluginRegister");
            }
            return XDocument.Load(file).Root;
        }
    }
}
