/*
 * Mutable holder for a monitor plug-in's name, title and flag, with plain field-backed properties.
 */
using System;

namespace Selrevan.Client.Framework.Entity
{
    public class MonitorPluginEntity
    {
        /// <summary>
        /// The flag starts false until IsSIDWIN is set.
        /// </summary>
        private bool isSidWIN = false;
        private string pluginName;
        private string pluginTitle;

        public MonitorPluginEntity()
        { }

        ~MonitorPluginEntity()
        {
            
        }

        public bool IsSIDWIN
        {
            get { return isSidWIN; }
            set { isSidWIN = value; }
        }

        public string PluginName
        {
            get { return pluginName; }
            set { pluginName = value; }
        }

        public string PluginTitle
        {
            get { return pluginTitle; }
            set { pluginTitle = value; }
        }
    }
}
