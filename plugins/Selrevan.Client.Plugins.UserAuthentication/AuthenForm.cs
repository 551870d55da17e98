using System;
using System.Collections;
using System.Configuration;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using Selrevan.Client.Common;
using Selrevan.Client.Common.Controls;
using Selrevan.Client.Common.Log;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Plugins.UserAuthentication
{
    /// <summary>
    /// The login window (built in code). UserCode, IP, Password and AuthCode are the values taken at the last
    /// Login click, so MainWindow may read them from any thread; the message and form updates are marshalled
    /// to the window's Dispatcher.
    /// </summary>
    public class AuthenForm : Window, IAuthenticationFormService, IAuthenForm
    {
        private const int WM_SYSCOMMAND = 0x0112;
        private const int SC_CLOSE = 0xF060;
        private const int DefaultCenterServerPort = 8800;

        private readonly ISelrevanContainer application;
        private readonly ComboBox ipBox = new ComboBox();
        private readonly TextBox userBox = new TextBox();
        private readonly PasswordBox passwordBox = new PasswordBox();
        private readonly TextBlock codeLabel = new TextBlock();
        private readonly TextBox codeBox = new TextBox();
        private readonly TextBlock messageText = new TextBlock();
        private readonly SelrevanButton loginButton = new SelrevanButton();
        private readonly SelrevanButton cancelButton = new SelrevanButton();

        private string userCode = string.Empty;
        private string ip = string.Empty;
        private string password = string.Empty;
        private string authCode = string.Empty;
        private LoginMode loginMode = LoginMode.NormalMode;

        public AuthenForm(ISelrevanContainer application)
        {
            this.application = application;
            Title = Utils.Localize("ui.login.title");
            Width = 360;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            string lastIp = Utils.GetINI("login", "ip", string.Empty, LoginHistory.CacheFile);
            string loginList = Utils.GetINI("login", "LoginList", string.Empty, LoginHistory.CacheFile);
            IJsonSerializerService jsonSerializer = application.GetService(typeof(IJsonSerializerService)) as IJsonSerializerService;
            ipBox.IsEditable = true;
            ipBox.ItemsSource = LoginHistory.GetIPs(lastIp, loginList, jsonSerializer);
            ipBox.Text = lastIp;
            userBox.Text = Utils.GetINI("login", "user", string.Empty, LoginHistory.CacheFile);
            codeLabel.Visibility = Visibility.Collapsed;
            codeBox.Visibility = Visibility.Collapsed;
            messageText.TextWrapping = TextWrapping.Wrap;

            loginButton.Content = Utils.Localize("ui.login.login");
            loginButton.IsDefault = true;
            loginButton.MinWidth = 80;
            loginButton.Click += LoginButton_Click;
            cancelButton.Content = Utils.Localize("ui.login.cancel");
            cancelButton.MinWidth = 80;
            cancelButton.Margin = new Thickness(8, 0, 0, 0);
            cancelButton.Click += CancelButton_Click;
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(loginButton);
            buttons.Children.Add(cancelButton);

            Grid grid = new Grid { Margin = new Thickness(12) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            AddRow(grid, new TextBlock { Text = Utils.Localize("ui.login.ip") }, ipBox);
            AddRow(grid, new TextBlock { Text = Utils.Localize("ui.login.user") }, userBox);
            AddRow(grid, new TextBlock { Text = Utils.Localize("ui.login.password") }, passwordBox);
            AddRow(grid, codeLabel, codeBox);
            AddRow(grid, null, messageText);
            AddRow(grid, null, buttons);
            Content = grid;
        }

        public string UserCode
        {
            get { return userCode; }
        }

        public string IP
        {
            get { return ip; }
        }

        public string Password
        {
            get { return password; }
        }

        /// <summary>
        /// The code field's text at the last Login click; empty when the field was hidden.
        /// </summary>
        public string AuthCode
        {
            get { return authCode; }
        }

        public LoginMode LoginMode
        {
            get { return loginMode; }
        }

        IAuthenForm IAuthenticationFormService.AuthenForm
        {
            get { return this; }
        }

        public void ShowTipMsg(string msg, bool isSuccess)
        {
            ShowMessage(msg, isSuccess ? Brushes.Green : Brushes.Red);
        }

        public void ShowJustTipMsg(string msg)
        {
            ShowMessage(msg, Brushes.Black);
        }

        /// <summary>
        /// Brings up the code field: "card" asks for the card, anything else for the SMS verification code.
        /// </summary>
        public void UpdateLoginForm(string extrainfo)
        {
            bool card = extrainfo == "card";
            loginMode = card ? LoginMode.CardMode : LoginMode.AuthCodeMode;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                codeLabel.Text = Utils.Localize(card ? "ui.login.cardcode" : "ui.login.smscode");
                codeLabel.Visibility = Visibility.Visible;
                codeBox.Visibility = Visibility.Visible;
                codeBox.Clear();
                codeBox.Focus();
            }));
        }

        /// <summary>
        /// MainWindow finds this window by comparing ToString() with the full class name.
        /// </summary>
        public override string ToString()
        {
            return GetType().FullName;
        }

        /// <summary>
        /// On opening, tells why the operator must log in again when the program restarted itself after a
        /// reconnect (App.config relogintip = 1), and writes 0 back.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            HwndSource.FromHwnd(new WindowInteropHelper(this).Handle).AddHook(WindowProc);
            if (ConfigurationManager.AppSettings["relogintip"] == "1")
            {
                ShowJustTipMsg(Utils.Localize("ui.login.relogintip"));
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                config.AppSettings.Settings["relogintip"].Value = "0";
                config.Save(ConfigurationSaveMode.Modified);
                ConfigurationManager.RefreshSection("appSettings");
            }
        }

        /// <summary>
        /// The title-bar X (and Alt+F4) arrive as SC_CLOSE and act as Cancel; Close() and the application's
        /// shutdown send no SC_CLOSE, so they close the window without cancelling the login.
        /// </summary>
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND && (wParam.ToInt64() & 0xFFF0) == SC_CLOSE)
            {
                handled = true;
                Cancel();
            }
            return IntPtr.Zero;
        }

        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            string enteredIp = ipBox.Text.Trim();
            string enteredUser = userBox.Text.Trim();
            if (enteredIp.Length == 0)
            {
                ShowTipMsg(Utils.Localize("ui.login.ipIsEmpty"), false);
                return;
            }
            if (enteredUser.Length == 0)
            {
                ShowTipMsg(Utils.Localize("ui.login.userIsEmpty"), false);
                return;
            }
            ip = enteredIp;
            userCode = enteredUser;
            password = passwordBox.Password;
            authCode = codeBox.Visibility == Visibility.Visible ? codeBox.Text.Trim() : string.Empty;
            messageText.Text = string.Empty;
            loginButton.IsEnabled = false;

            // Connect blocks; on success MainWindow's ConnectionSucceedEvent handler sends the login request.
            INetworkService network = application.GetService(typeof(INetworkService)) as INetworkService;
            int port = GetCenterServerPort();
            ThreadPool.QueueUserWorkItem(state =>
            {
                bool connected = false;
                try
                {
                    connected = network != null && network.Connect(enteredIp, port);
                }
                catch (Exception ex)
                {
                    WinLog.WriteError(string.Format("Login: connecting to {0}:{1} failed: {2}", enteredIp, port, ex));
                }
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    loginButton.IsEnabled = true;
                    if (!connected)
                    {
                        ShowTipMsg(string.Format(Utils.Localize("ui.login.cannotConnect"), enteredIp + ":" + port), false);
                    }
                }));
            });
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// Tells MainWindow that no user logged in (a response without Credentials).
        /// </summary>
        private void Cancel()
        {
            application.RaisePlatBusEvent(new Hashtable { { "Command", "UserAuthenticationResponse" } });
        }

        private void ShowMessage(string msg, Brush brush)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                messageText.Foreground = brush;
                messageText.Text = msg;
            }));
        }

        private static int GetCenterServerPort()
        {
            int port;
            return int.TryParse(ConfigurationManager.AppSettings["CenterServerPort"], out port) ? port : DefaultCenterServerPort;
        }

        private static void AddRow(Grid grid, FrameworkElement label, FrameworkElement field)
        {
            int row = grid.RowDefinitions.Count;
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            if (label != null)
            {
                label.Margin = new Thickness(0, 4, 8, 4);
                label.VerticalAlignment = VerticalAlignment.Center;
                Grid.SetRow(label, row);
                grid.Children.Add(label);
            }
            field.Margin = new Thickness(0, 4, 0, 4);
            Grid.SetRow(field, row);
            Grid.SetColumn(field, label == null ? 0 : 1);
            Grid.SetColumnSpan(field, label == null ? 2 : 1);
            grid.Children.Add(field);
        }
    }
}
