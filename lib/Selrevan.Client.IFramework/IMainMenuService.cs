using System.Windows.Controls;

namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// The main menu; items are known by name.
    /// </summary>
    public interface IMainMenuService
    {
        object Get(string name);

        void Add(MenuItem item);

        void Add(string parentName, MenuItem item);
    }
}
