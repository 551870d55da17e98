using System.Windows.Controls;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// The main menu (a ContextMenu); items are found by Name at any depth.
    /// </summary>
    public class MainMenu : IMainMenuService
    {
        private readonly ContextMenu menu;

        public MainMenu(ContextMenu menu)
        {
            this.menu = menu;
        }

        /// <summary>The MenuItem of that Name, or null.</summary>
        public object Get(string name)
        {
            return Find(menu.Items, name);
        }

        public void Add(MenuItem item)
        {
            menu.Items.Add(item);
        }

        /// <summary>Adds the item under the named item; nothing when that item is missing.</summary>
        public void Add(string parentName, MenuItem item)
        {
            MenuItem parent = Find(menu.Items, parentName);
            if (parent != null)
            {
                parent.Items.Add(item);
            }
        }

        private static MenuItem Find(ItemCollection items, string name)
        {
            foreach (object obj in items)
            {
                MenuItem item = obj as MenuItem;
                if (item == null)
                {
                    continue;
                }
                if (item.Name == name)
                {
                    return item;
                }
                MenuItem found = Find(item.Items, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
