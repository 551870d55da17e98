/*
 * Carries one alarm-handling record (handler name, recording user, result, event reason) and also
 * satisfies the plugin and application-provider contracts. Load, Show, UnShow, UnLoad and the bus
 * handler have empty bodies. The four lifecycle events are never raised here. IsUIPlugin is fixed
 * to false.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Configuration;
using System.Collections;

using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Plat.Entity
{
   public class AlarmHandleUser:IPlugin, IApplicationProvider
    {
        public string HandleUserName { get; set; }

        public string RecordUserID { get; set; }

        public string HandleResult { get; set; }
        public string EventReason { get; set; }
        public string Name { get; set; }
        public System.Configuration.Configuration Config { get; set; }
        public Selrevan.Client.IFramework.ISelrevanContainer Application { get; set; }
        public event EventHandler<EventArgs> Loading;
        public event EventHandler<EventArgs> Loaded;
        public event EventHandler<EventArgs> UnLoading;
        public event EventHandler<EventArgs> UnLoaded;
        public PluginStatus Status { get; set; }
        public bool IsUIPlugin { get { return false; } }

        public void Load()
        {
        }

        public void Show()
        {
           
        }

        public void UnShow()
        {
          
        }

        public void UnLoad()
        {
           
        }
        /// <summary>
        /// The bus parameters are ignored.
        /// </summary>
        public void OnPlatBusEventProcess(Hashtable param)
        {
          
        }


    }
}
