// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers.
using System;

namespace Xceed.Wpf.AvalonDock.Themes
{
    /// <summary>A theme is a resource dictionary that DockingManager.Theme merges into the manager's resources.</summary>
    public abstract class Theme
    {
        public abstract Uri GetResourceUri();
    }

    /// <summary>The one plain dictionary that every named theme of this assembly shows.</summary>
    public abstract class PlainTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri("/Xceed.Wpf.AvalonDock;component/Themes/PlainTheme.xaml", UriKind.Relative);
        }
    }
}
