// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers.
using System;

namespace Xceed.Wpf.AvalonDock.Themes
{
    /// <summary>A theme is a resource dictionary that DockingManager.Theme merges into the manager's resources.</summary>
    public abstract class Theme
    {
        /// <summary>The dictionary that every theme of this assembly returns.</summary>
        internal const string PlainThemeUri = "/Xceed.Wpf.AvalonDock;component/Themes/PlainTheme.xaml";

        public abstract Uri GetResourceUri();
    }
}
