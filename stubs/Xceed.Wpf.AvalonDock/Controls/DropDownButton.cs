// Stands in for the docking library (Xceed.Wpf.AvalonDock), which no registry reachable here serves;
// written from its callers.
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>A button that opens its DropDownContextMenu below itself when clicked.</summary>
    public class DropDownButton : Button
    {
        public ContextMenu DropDownContextMenu { get; set; }

        protected override void OnClick()
        {
            base.OnClick();
            if (DropDownContextMenu != null)
            {
                DropDownContextMenu.PlacementTarget = this;
                DropDownContextMenu.Placement = PlacementMode.Bottom;
                DropDownContextMenu.IsOpen = true;
            }
        }
    }
}
