using System;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// Raised by INavigationService when a navigation entry is chosen.
    /// </summary>
    public class NavigateEventArgs : EventArgs
    {
        /// <summary>
        /// The plug-in entry (a Framework PluginEntity) that was chosen.
        /// </summary>
        public object pluginEntity;
    }
}
