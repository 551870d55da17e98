// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers. Each named theme here shows the one plain dictionary, Themes/PlainTheme.xaml.
namespace Xceed.Wpf.AvalonDock.Themes
{
    public class VS2010Theme : PlainTheme
    {
    }

    public class ExpressionLightTheme : PlainTheme
    {
    }

    public class ExpressionDarkTheme : PlainTheme
    {
    }

    public class AeroTheme : PlainTheme
    {
    }

    public class MetroTheme : PlainTheme
    {
    }

    public class BlackPearlMetroTheme : PlainTheme
    {
    }

    public class BluePearlMetroTheme : PlainTheme
    {
    }

    public class GoldPearlMetroTheme : PlainTheme
    {
    }

    public class DreamBlueTheme : PlainTheme
    {
    }
}
