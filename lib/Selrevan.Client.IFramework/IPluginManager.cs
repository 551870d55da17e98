using System;
using System.Collections.Generic;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// Loads, shows and unloads plug-ins.
    /// </summary>
    public interface IPluginManager
    {
        object GetPluginInstance(string pluginName);

        bool IsContainsLoadedPlugin(string pluginName);

        bool LoadPlugin(string pluginName);

        void LoadAllPlugin();

        void NavToPlugin(string pluginName);

        void UnShowPlugin(string pluginName);

        void UnLoadPlugin(string pluginName);

        void AddPluginSubscription(string pluginName, string pluginClassName, string assemblyName, string path,
            string description, string title, DateTime subscriptionTime, bool defaultStartup, bool isBackGrounder);

        /// <summary>
        /// Returns a copy, so the caller may remove subscriptions while iterating it.
        /// </summary>
        IEnumerable<string> GetAllSubscriptionPluginNames(bool includeLoaded);

        void RemovePluginSubscription(string pluginName);
    }
}
