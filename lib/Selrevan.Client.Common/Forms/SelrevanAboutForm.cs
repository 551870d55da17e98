/*
 * Builds the About window entirely in code, as a vertical stack of text lines followed by an OK
 * button. The product name comes from appSettings, the licence lines come from a LicenseInfo
 * service in the container when one is registered, and the version comes from the entry assembly.
 */
using System.Configuration;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Selrevan.Client.InfrastructureEntity;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Common.Forms
{
    /// <summary>
    /// About box: product name, licensee and licence facts from the container, program version.
    /// </summary>
    public class SelrevanAboutForm : Window
    {
        public SelrevanAboutForm(ISelrevanContainer container)
        {
            Title = Utils.Localize("ui.system.about");
            // The window sizes itself to its text and cannot be resized.
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            StackPanel panel = new StackPanel { Margin = new Thickness(16), MinWidth = 280 };
            panel.Children.Add(new TextBlock { Text = ConfigurationManager.AppSettings["TheSoftwareDisplayName"], FontSize = 16, FontWeight = FontWeights.Bold });

            // A null container and an unregistered LicenseInfo both lead to the single unlicensed
            // line in place of the three licence lines.
            LicenseInfo license = container == null ? null : container.GetService(typeof(LicenseInfo)) as LicenseInfo;
            if (license == null)
            {
                panel.Children.Add(new TextBlock { Text = Utils.Localize("ui.common.about.unlicensed") });
            }
            else
            {
                // Each localized text is a format string whose {0} receives the licence field.
                panel.Children.Add(new TextBlock { Text = string.Format(Utils.Localize("ui.common.about.licensee"), license.name) });
                panel.Children.Add(new TextBlock { Text = string.Format(Utils.Localize("ui.common.about.licensemode"), license.mode) });
                panel.Children.Add(new TextBlock { Text = string.Format(Utils.Localize("ui.common.about.expiretime"), license.etime) });
            }

            // GetEntryAssembly returns null when managed code is hosted from unmanaged code; the
            // version of this library's assembly is shown then.
            Assembly entryAssembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
            panel.Children.Add(new TextBlock { Text = string.Format(Utils.Localize("ui.common.about.version"), entryAssembly.GetName().Version) });

            // With both IsDefault and IsCancel set, Enter and Esc each press this button, so
            // either key closes the window.
            Button okButton = new Button { Content = Utils.Localize("ui.common.ok"), IsDefault = true, IsCancel = true, MinWidth = 80, Margin = new Thickness(0, 12, 0, 0), HorizontalAlignment = HorizontalAlignment.Right };
            okButton.Click += (sender, e) => Close();
            panel.Children.Add(okButton);
            Content = panel;
        }
    }
}
