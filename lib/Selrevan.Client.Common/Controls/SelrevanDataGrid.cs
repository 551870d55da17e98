using System.Windows.Controls;

namespace Selrevan.Client.Common.Controls
{
    /// <summary>
    /// Display grid: columns come from the bound items' properties.
    /// </summary>
    public class SelrevanDataGrid : DataGrid
    {
        public SelrevanDataGrid()
        {
            AutoGenerateColumns = true;
            CanUserAddRows = false;
        }
    }
}
