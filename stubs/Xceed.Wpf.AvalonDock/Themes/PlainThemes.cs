// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers. Each named theme here shows the one plain dictionary, Themes/PlainTheme.xaml.
using System;

namespace Xceed.Wpf.AvalonDock.Themes
{
    public class VS2010Theme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class ExpressionLightTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class ExpressionDarkTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class AeroTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class MetroTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class BlackPearlMetroTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class BluePearlMetroTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class GoldPearlMetroTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }

    public class DreamBlueTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri(PlainThemeUri, UriKind.Relative);
        }
    }
}
