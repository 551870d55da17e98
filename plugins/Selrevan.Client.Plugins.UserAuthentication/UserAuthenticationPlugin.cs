using System;
using System.Collections;
using System.Configuration;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Plugins.UserAuthentication
{
    /// <summary>
    /// The login plug-in: on Load it registers its window in the container as IAuthenticationFormService;
    /// MainWindow shows the window through that service.
    /// </summary>
    public class UserAuthenticationPlugin : IPlugin, IApplicationProvider
    {
        private AuthenForm form;

        public string Name { get; set; }

        public Configuration Config { get; set; }

        public PluginStatus Status { get; set; }

        public bool IsUIPlugin
        {
            get { return false; }
        }

        public ISelrevanContainer Application { get; set; }

        public event EventHandler<EventArgs> Loading;

        public event EventHandler<EventArgs> Loaded;

        public event EventHandler<EventArgs> UnLoading;

        public event EventHandler<EventArgs> UnLoaded;

        public void Load()
        {
            Raise(Loading);
            form = new AuthenForm(Application);
            Application.RemoveService(typeof(IAuthenticationFormService));
            Application.AddService(typeof(IAuthenticationFormService), form);
            Status = PluginStatus.Loaded;
            Raise(Loaded);
        }

        public void Show()
        {
            form.Show();
            Status = PluginStatus.Shown;
        }

        public void UnShow()
        {
            form.Hide();
            Status = PluginStatus.Hidden;
        }

        public void UnLoad()
        {
            Raise(UnLoading);
            Application.RemoveService(typeof(IAuthenticationFormService));
            if (form != null)
            {
                form.Close();
                form = null;
            }
            Status = PluginStatus.UnLoaded;
            Raise(UnLoaded);
        }

        public void OnPlatBusEventProcess(Hashtable param)
        {
        }

        private void Raise(EventHandler<EventArgs> handler)
        {
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
