using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Selrevan.Client.Common.Log;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// Loads plug-ins by reflection from the plug-in folder (entries of the registry or of a
    /// subscription), hands them the container and shows the UI plug-ins as documents of the
    /// IMainContentAreaService.
    /// </summary>
    public class PluginManager : IPluginManager
    {
        private readonly ISelrevanContainer container;
        private readonly Dictionary<string, PluginEntity> subscriptions = new Dictionary<string, PluginEntity>();
        private readonly Dictionary<string, IPlugin> loadedPlugins = new Dictionary<string, IPlugin>();
        private readonly HashSet<string> unShownPlugins = new HashSet<string>();

        /// <summary>Hands every event of the container's platform bus to the loaded plug-ins.</summary>
        public PluginManager(ISelrevanContainer container)
        {
            this.container = container;
            container.PlatBusEventRised += param =>
            {
                foreach (IPlugin plugin in loadedPlugins.Values.ToList())
                {
                    plugin.OnPlatBusEventProcess(param);
                }
            };
        }

        /// <summary>Adds (or replaces) a subscription: an entry that LoadPlugin uses before the registry's.</summary>
        public void AddPluginSubscription(string pluginName, string pluginClassName, string assemblyName, string path,
            string description, string title, DateTime subscriptionTime, bool defaultStartup, bool isBackGrounder)
        {
            subscriptions[pluginName] = new PluginEntity
            {
                PluginName = pluginName,
                PluginClassName = pluginClassName,
                AssemblyName = assemblyName,
                Path = path ?? string.Empty,
                Description = description,
                Title = title,
                DefaultStartup = defaultStartup,
                IsBackGrounder = isBackGrounder
            };
        }

        /// <summary>A copy of the subscribed names; without includeLoaded, only those not loaded.</summary>
        public IEnumerable<string> GetAllSubscriptionPluginNames(bool includeLoaded)
        {
            return subscriptions.Keys.Where(name => includeLoaded || !loadedPlugins.ContainsKey(name)).ToList();
        }

        public void RemovePluginSubscription(string pluginName)
        {
            subscriptions.Remove(pluginName);
        }

        public bool IsContainsLoadedPlugin(string pluginName)
        {
            return loadedPlugins.ContainsKey(pluginName);
        }

        /// <summary>The loaded plug-in of that name, or null.</summary>
        public object GetPluginInstance(string pluginName)
        {
            IPlugin plugin;
            loadedPlugins.TryGetValue(pluginName, out plugin);
            return plugin;
        }

        /// <summary>
        /// Creates the plug-in from its assembly, gives it the container, calls Load and shows a UI
        /// plug-in. True when it is loaded (also when it already was); false, logged, when it cannot be.
        /// </summary>
        public bool LoadPlugin(string pluginName)
        {
            if (loadedPlugins.ContainsKey(pluginName))
            {
                return true;
            }
            PluginEntity entity = FindEntity(pluginName);
            if (entity == null)
            {
                WinLog.WriteError("Plug-in not registered: " + pluginName);
                return false;
            }
            try
            {
                string assemblyFile = Path.Combine(PluginRegisterFilePathManager.assemblyInstallConfigPath, entity.Path, entity.AssemblyName);
                IPlugin plugin = Assembly.LoadFrom(assemblyFile).CreateInstance(entity.PluginClassName) as IPlugin;
                if (plugin == null)
                {
                    WinLog.WriteError("Plug-in class not found or not an IPlugin: " + entity.PluginClassName + " in " + assemblyFile);
                    return false;
                }
                plugin.Name = pluginName;
                IApplicationProvider provider = plugin as IApplicationProvider;
                if (provider != null)
                {
                    provider.Application = container;
                }
                plugin.Load();
                loadedPlugins[pluginName] = plugin;
                if (plugin.IsUIPlugin)
                {
                    ShowDocument(pluginName, plugin);
                }
                return true;
            }
            catch (Exception err)
            {
                WinLog.WriteError(string.Format("Loading plug-in {0} failed: {1}", pluginName, err));
                return false;
            }
        }

        /// <summary>Loads the registered plug-ins marked default start-up.</summary>
        public void LoadAllPlugin()
        {
            foreach (PluginEntity entity in PluginRegisterDiscover.GetPluginList(PluginRegisterFilePathManager.assemblyInstallConfigPath))
            {
                if (entity.DefaultStartup)
                {
                    LoadPlugin(entity.PluginName);
                }
            }
        }

        /// <summary>Loads the plug-in when needed, then brings its document to the front (a UI plug-in) or calls Show.</summary>
        public void NavToPlugin(string pluginName)
        {
            if (!LoadPlugin(pluginName))
            {
                return;
            }
            IPlugin plugin = loadedPlugins[pluginName];
            if (plugin.IsUIPlugin)
            {
                ShowDocument(pluginName, plugin);
            }
            else
            {
                plugin.Show();
            }
        }

        /// <summary>Calls UnShow; the plug-in stays loaded and is shown again when its document comes back.</summary>
        public void UnShowPlugin(string pluginName)
        {
            IPlugin plugin;
            if (loadedPlugins.TryGetValue(pluginName, out plugin))
            {
                plugin.UnShow();
                unShownPlugins.Add(pluginName);
            }
        }

        /// <summary>Calls UnLoad and forgets the plug-in.</summary>
        public void UnLoadPlugin(string pluginName)
        {
            IPlugin plugin;
            if (loadedPlugins.TryGetValue(pluginName, out plugin))
            {
                loadedPlugins.Remove(pluginName);
                unShownPlugins.Remove(pluginName);
                plugin.UnLoad();
            }
        }

        private PluginEntity FindEntity(string pluginName)
        {
            PluginEntity entity;
            if (subscriptions.TryGetValue(pluginName, out entity))
            {
                return entity;
            }
            return PluginRegisterDiscover.GetPlugin(pluginName);
        }

        /// <summary>Adds the plug-in as a document (id = its name) unless it is there, and activates it (calling Show when it was un-shown); with no content area, calls Show.</summary>
        private void ShowDocument(string pluginName, IPlugin plugin)
        {
            IMainContentAreaService contentArea = container.GetService(typeof(IMainContentAreaService)) as IMainContentAreaService;
            if (contentArea == null)
            {
                plugin.Show();
                return;
            }
            if (contentArea.Get(pluginName) == null)
            {
                PluginEntity entity = FindEntity(pluginName);
                contentArea.Add(pluginName, entity == null ? pluginName : entity.Title, plugin);
            }
            contentArea.Active(pluginName);
            if (unShownPlugins.Remove(pluginName))
            {
                plugin.Show();
            }
        }
    }
}
