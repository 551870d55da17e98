namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The navigation bar of plug-ins.
    /// </summary>
    public interface INavigationService
    {
        event NavigationEventHandle NavigationEventRised;

        /// <summary>
        /// Adds a button for a plug-in entry (a Framework PluginEntity, which this layer cannot name).
        /// </summary>
        void Add(object pluginEntity, string theme);

        void RemoveALL();
    }
}
