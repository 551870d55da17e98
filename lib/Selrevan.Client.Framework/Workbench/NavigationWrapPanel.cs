using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Selrevan.Client.Common.Controls;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// The navigation bar: one SelrevanButton per plug-in (Tag = its PluginEntity) in a panel. The
    /// button's image comes from the IValueConverter found as resource "MainNavImageConverter".
    /// </summary>
    public class NavigationWrapPanel : INavigationService
    {
        private readonly Panel panel;

        public NavigationWrapPanel(Panel panel)
        {
            this.panel = panel;
        }

        public event NavigationEventHandle NavigationEventRised;

        /// <summary>Adds the button of a PluginEntity; its image is &lt;PluginName&gt;.png of the theme's navigation images.</summary>
        public void Add(object pluginEntity, string theme)
        {
            PluginEntity plugin = (PluginEntity)pluginEntity;
            SelrevanButton button = new SelrevanButton
            {
                Tag = plugin,
                Content = plugin.Title,
                ToolTip = plugin.Description ?? plugin.Title
            };
            IValueConverter converter = panel.TryFindResource("MainNavImageConverter") as IValueConverter;
            if (converter != null)
            {
                button.Background = converter.Convert(plugin.PluginName + ".png", typeof(Brush), "\\Resources\\Images\\Nav\\" + theme, CultureInfo.CurrentCulture) as Brush;
            }
            button.Click += Button_Click;
            panel.Children.Add(button);
        }

        public void RemoveALL()
        {
            panel.Children.Clear();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (NavigationEventRised != null)
            {
                NavigationEventRised(sender, new NavigateEventArgs { pluginEntity = ((FrameworkElement)sender).Tag });
            }
        }
    }
}
