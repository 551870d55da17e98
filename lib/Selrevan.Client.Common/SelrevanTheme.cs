using System;
using Xceed.Wpf.AvalonDock.Themes;

namespace Selrevan.Client.Common
{
    /// <summary>
    /// The program's own docking theme; its resource dictionary also holds the button styles the main window uses.
    /// </summary>
    public class SelrevanTheme : Theme
    {
        public override Uri GetResourceUri()
        {
            return new Uri("/Selrevan.Client.Common;component/Themes/SelrevanTheme.xaml", UriKind.Relative);
        }
    }
}
