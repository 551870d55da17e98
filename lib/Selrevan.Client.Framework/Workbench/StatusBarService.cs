using System.Windows.Controls;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// The information area (operation log and event grids). The main window hides and shows the
    /// area itself; nothing raises the two events yet.
    /// </summary>
    public class StatusBarService : IStatusBarService
    {
        private readonly ISelrevanContainer container;
        private readonly DataGrid operateGrid;
        private readonly DataGrid eventGrid;

        public StatusBarService(ISelrevanContainer container, DataGrid operateGrid, DataGrid eventGrid)
        {
            this.container = container;
            this.operateGrid = operateGrid;
            this.eventGrid = eventGrid;
        }

        public event HideStatusBarEventHandler HideStatusBarEvent;

        public event ShowStatusBarEventHandler ShowStatusBarEvent;
    }
}
