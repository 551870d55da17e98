using System.Windows.Controls;

namespace Selrevan.Client.Common.Controls
{
    /// <summary>
    /// The program's button (styled through the theme's button styles).
    /// </summary>
    public class SelrevanButton : Button
    {
    }
}
