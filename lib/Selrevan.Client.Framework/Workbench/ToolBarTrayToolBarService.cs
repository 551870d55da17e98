using System.Windows.Controls;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// The tool bar service over the main window's ToolBarTray (IToolBarService has no member anyone calls).
    /// </summary>
    public class ToolBarTrayToolBarService : IToolBarService
    {
        public ToolBarTrayToolBarService(ToolBarTray toolBarTray)
        {
        }
    }
}
