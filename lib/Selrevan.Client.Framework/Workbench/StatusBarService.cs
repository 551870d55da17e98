using System.Windows.Controls;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// The information area (operation log and event grids). A plug-in hides or shows it through this
    /// service; the main window's handlers of the two events do the layout.
    /// </summary>
    public class StatusBarService : IStatusBarService
    {
        public StatusBarService(ISelrevanContainer container, DataGrid operateGrid, DataGrid eventGrid)
        {
        }

        public event HideStatusBarEventHandler HideStatusBarEvent;

        public event ShowStatusBarEventHandler ShowStatusBarEvent;

        public void HideStatusBar()
        {
            HideStatusBarEventHandler handler = HideStatusBarEvent;
            if (handler != null)
            {
                handler();
            }
        }

        public void ShowStatusBar()
        {
            ShowStatusBarEventHandler handler = ShowStatusBarEvent;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
