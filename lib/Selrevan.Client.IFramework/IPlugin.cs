/*
 * Sets the lifecycle a plug-in goes through: Load, Show, UnShow and UnLoad, with events raised
 * around loading and unloading and Status recording its stage. Config holds a System.Configuration
 * Configuration, and OnPlatBusEventProcess receives platform bus messages as a Hashtable.
 */
using System;
using System.Collections;
using System.Configuration;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// A plug-in module that the plug-in manager loads, shows and unloads.
    /// </summary>
    public interface IPlugin
    {
        string Name { get; set; }

        Configuration Config { get; set; }

        PluginStatus Status { get; set; }

        bool IsUIPlugin { get; }

        event EventHandler<EventArgs> Loading;

        event EventHandler<EventArgs> Loaded;

        event EventHandler<EventArgs> UnLoading;

        event EventHandler<EventArgs> UnLoaded;

        void Load();

        void Show();

        void UnShow();

        void UnLoad();

        void OnPlatBusEventProcess(Hashtable param);
    }
}
