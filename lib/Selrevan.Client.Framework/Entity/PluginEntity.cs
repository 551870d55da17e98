namespace Selrevan.Client.Framework.Entity
{
    /// <summary>
    /// One plug-in of the registry (or of a subscription). PluginName is used as a MenuItem.Name,
    /// so it must be an identifier.
    /// </summary>
    public class PluginEntity
    {
        public string PluginName { get; set; }

        /// <summary>Full name of the class the plug-in manager creates.</summary>
        public string PluginClassName { get; set; }

        /// <summary>File name of the plug-in's assembly.</summary>
        public string AssemblyName { get; set; }

        /// <summary>Folder of the assembly, relative to the plug-in folder (empty: the plug-in folder itself).</summary>
        public string Path { get; set; }

        public string Title { get; set; }

        public string Description { get; set; }

        /// <summary>Loaded by LoadAllPlugin at start-up.</summary>
        public bool DefaultStartup { get; set; }

        /// <summary>A background plug-in gets no navigation button and no menu item.</summary>
        public bool IsBackGrounder { get; set; }

        /// <summary>Function-resource code whose rights open the plug-in.</summary>
        public string PrivResCode { get; set; }

        /// <summary>Position in the navigation.</summary>
        public int Seq { get; set; }

        /// <summary>Name of its PluginGroupEntity (its parent menu item).</summary>
        public string Group { get; set; }
    }
}
