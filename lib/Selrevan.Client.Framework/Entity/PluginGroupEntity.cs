namespace Selrevan.Client.Framework.Entity
{
    /// <summary>
    /// A group of plug-ins in the module menu: Name is the menu item's Name, Value its header.
    /// </summary>
    public class PluginGroupEntity
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
