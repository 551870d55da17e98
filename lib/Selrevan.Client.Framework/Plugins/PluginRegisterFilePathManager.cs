using System;
using System.Configuration;
using System.IO;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// Where the plug-ins and their registry (PluginRegister.xml) are, from App.config:
    /// IsPlugAutoLoad and PluginPath (relative to the exe's folder, default "Plugins").
    /// </summary>
    public static class PluginRegisterFilePathManager
    {
        /// <summary>True: the navigation lists only the registered plug-ins whose assembly is in the folder.</summary>
        public static bool isPlugAutoLoad = ReadIsPlugAutoLoad();

        /// <summary>The plug-in folder.</summary>
        public static string assemblyInstallConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["PluginPath"] ?? "Plugins");

        private static bool ReadIsPlugAutoLoad()
        {
            bool value;
            return bool.TryParse(ConfigurationManager.AppSettings["IsPlugAutoLoad"], out value) && value;
        }
    }
}
