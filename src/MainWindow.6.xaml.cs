using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Plat
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set by the start-up cache loads (ThreadFinish) to release InitGlobalDataService.
        /// </summary>
        private AutoResetEvent myEvent = new AutoResetEvent(false);

        /// <summary>
        /// 显示登录窗口
        /// The login plug-in has registered its IAuthenticationFormService in the container on Load.
        /// Its window is shown modeless, because the login code hides it and shows it again; a
        /// non-empty msg is shown in the window's message line.
        /// </summary>
        private void ShowAuthenWindow(string msg)
        {
            if (authForm == null)
            {
                authForm = container.GetService(typeof(IAuthenticationFormService)) as IAuthenticationFormService;
                ShowTipMsg += authForm.ShowTipMsg;
                ShowJustTipMsg += authForm.ShowJustTipMsg;
            }

            // Each successful connect (the first one, opened by the login window, and every
            // reconnect) sends the login request from tcpNetworkService_ConnectionSucceedEvent.
            if (_isInitConnectionSucceedEvent == false)
            {
                tcpNetworkService.ConnectionSucceedEvent += new ConnectionSucceedHandler(tcpNetworkService_ConnectionSucceedEvent);
                _isInitConnectionSucceedEvent = true;
            }

            authForm.AuthenForm.Show();
            if (!string.IsNullOrEmpty(msg))
            {
                authForm.ShowTipMsg(msg, false);
            }
        }

        /// <summary>
        /// 打开网页
        /// Shows the URL in a browser document of the content area, whose id is the URL; an open
        /// document of that URL is only activated.
        /// </summary>
        private void NavigationAndActiveURL(string url)
        {
            var contentAreaService = container.GetService(typeof(IMainContentAreaService)) as IMainContentAreaService;
            if (contentAreaService.Get(url) == null)
            {
                WebBrowser browser = new WebBrowser();
                browser.Navigate(url);
                contentAreaService.Add(url, url, browser);
            }
            contentAreaService.Active(url);
        }
    }
}
