// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers: MainWindow only looks for this type in the docking area's visual tree.
using System.Windows.Controls;

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>The docking area's drop-down button; no control of this stand-in creates one.</summary>
    public class DropDownButton : Button
    {
    }
}
