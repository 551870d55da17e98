using System.Windows;

namespace Selrevan.Client.Common.Forms
{
    /// <summary>
    /// Base window of the program's dialogs (code only, so XAML windows can derive from it).
    /// </summary>
    public class SelrevanBaseForm : Window
    {
        public SelrevanBaseForm()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
            Width = 800;
            Height = 500;
        }
    }
}
