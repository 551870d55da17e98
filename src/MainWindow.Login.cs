/*
 * Runs the main window's login exchange with the server and the local hooks that depend on it.
 * SendAuthenInfo sends a login_req through a processor taken from the container's factory, and
 * Authen_ReceivedMSGEvent reads the reply. On success it stores Credentials and LicenseInfo in the
 * container and, on a thread-pool thread, checks the license, builds the main form, hides the
 * other window and attaches the TCP reconnect handler once. On reconnect,
 * tcpNetworkService_ConnectionSucceedEvent either restarts the application or logs in again
 * through ReSendAuthenInfo, whose reply handler ReAuthen_ReceivedMSGEvent refreshes global data
 * and timers. StartListener and MainProcess serve local HTTP requests that open maps or video on
 * the UI thread, and the registry helpers set browser emulation for this executable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using Selrevan.Client.Common;
using Selrevan.Client.Common.Consts;
using Selrevan.Client.Framework;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Xceed.Wpf.AvalonDock.Themes;
using Selrevan.Client.Common.Forms;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Selrevan.Client.Common.Forms.Entity;
using Log = Selrevan.Client.Common.Log;

namespace Selrevan.Client.Plat
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 发送登录报文并处理刷新请求

        /// <summary>
        /// 发送鉴权报文
        /// </summary>
        private void SendAuthenInfo(string userCode, string password, string authcode)
        {
            // Builds the same login_req packet as ReSendAuthenInfo, except that this first-login
            // path also fills the auth code field.
            LoginReqInfo loginReqInfo = new LoginReqInfo();
            loginReqInfo.head.fc = "login_req";
            loginReqInfo.head.type = ProtocolBase.Protocol_Type.Null;

            loginReqInfo.body.ucode = userCode;
            loginReqInfo.body.pwd = password;
            loginReqInfo.body.systembizversion = CommonConst.SystemBizVersion;
            // A null or empty auth code is sent as the literal "FFFF", so the authcode field is
            // never empty in the request.
            loginReqInfo.body.authcode = string.IsNullOrEmpty(authcode) ? "FFFF" : authcode;

            // Each request gets its own processor from the factory. The processor carries the
            // request, a localized description with the user code, and the callback that receives
            // the reply.
            var _processor = (container.GetService(typeof(ISelrevanMessageProcessorFactory)) as ISelrevanMessageProcessorFactory).CreateInstance();
            _processor.Request = loginReqInfo;
            _processor.Request.head.desc = string.Format(Utils.Localize("message.mainwindow.userLogin"), userCode);
            // Plain assignment makes Authen_ReceivedMSGEvent this processor's reply callback.
            // ReSendAuthenInfo uses += on its own fresh processor instead.
            _processor.ResponseProcessorMessageEvent = new CommunicationReceivedMSGEventHandler(Authen_ReceivedMSGEvent);
            INetworkService networkService = container.GetService(typeof(INetworkService)) as INetworkService;
            // If no INetworkService is registered, nothing is sent and Authen_ReceivedMSGEvent
            // never runs for this login.
            if (networkService != null)
            {
                networkService.BeginSend(_processor);
            }
        }
        /// <summary>
        /// 接收登录服务端响应信息并处理,并启动及服务。
        /// </summary>
        /// <param name="processor"></param>
        private void Authen_ReceivedMSGEvent(ISelrevanMessageProcessor processor)
        {
            // Receives the reply through the processor built in SendAuthenInfo. UI work in this
            // method is wrapped in Dispatcher calls.
            var response = processor.Response;

            IJsonSerializerService jsonSerializerService = container.GetService(typeof(IJsonSerializerService)) as IJsonSerializerService;
            // The reply is first read as a bare ProtocolBase to check its function code. Only a
            // login_resp is parsed again as LoginRespInfo; any other function code is ignored
            // without a message.
            ProtocolBase protocolBase = jsonSerializerService.Deserializ<ProtocolBase>(response);
            string failMsg = string.Empty;
            if (protocolBase.head.fc == "login_resp")
            {
                var loginRespInfo = jsonSerializerService.Deserializ<LoginRespInfo>(response);
                // A head.stat other than Success returns at once and shows no tip. The retcode
                // switch below runs only when stat is Success.
                if (loginRespInfo.head.stat != (int)StatEnum.Success)
                { return; }

                // retcode picks the outcome. Success sets up the session, UserLoginOnceTime shuts
                // the application down, and every other listed code (and the default) fills
                // failMsg, which is shown after the switch.
                switch (loginRespInfo.head.retcode)
                {
                    case (int)ResponseCode.ExistException:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userLoginException"), authForm.UserCode);
                        break;
                    case (int)ResponseCode.Success: //验证通过
                        // A non-zero license mode blocks the login. Modes 1 and 3 use fixed
                        // localized texts and mode 2 inserts the end time etime; any other
                        // non-zero mode leaves licmsg empty. The mode and text are logged, then
                        // shown, and the application shuts down before any credentials are stored.
                        if (loginRespInfo.body.Licinfo.mode != 0)
                        {
                            string licmsg = string.Empty;
                            switch (loginRespInfo.body.Licinfo.mode)
                            {
                                case 1:
                                    licmsg = Utils.Localize("message.mainwindow.license.mode1");
                                    break;
                                case 2:
                                    licmsg = string.Format(Utils.Localize("message.mainwindow.license.mode2"), loginRespInfo.body.Licinfo.etime);
                                    break;
                                case 3:
                                    licmsg = Utils.Localize("message.mainwindow.license.mode3");
                                    break;
                            }
                            Log.WinLog.WriteError(string.Format(Utils.Localize("message.mainwindow.license.illegal"), loginRespInfo.body.Licinfo.mode, licmsg));

                            // Dispatcher.Invoke is synchronous, so the message box must be closed
                            // before Shutdown runs and before this handler returns.
                            Dispatcher.Invoke(new Action(() =>
                            {
                                SelrevanMessageBox.Show(null, licmsg);
                                System.Windows.Application.Current.Shutdown();
                            }));
                            return;
                        }

                        // Credentials are rebuilt from the reply. The station and the connection
                        // station both start as the same staid and staname.
                        userCredentials = new Credentials();
                        userCredentials.Id = loginRespInfo.body.id;
                        userCredentials.Ucode = loginRespInfo.body.ucode;
                        userCredentials.Name = loginRespInfo.body.name;
                        userCredentials.Type = loginRespInfo.body.type;
                        userCredentials.Status = loginRespInfo.body.status;
                        userCredentials.StaId = loginRespInfo.body.staid;
                        userCredentials.StaName = loginRespInfo.body.staname;
                        userCredentials.ConnectionStaid = loginRespInfo.body.staid;
                        userCredentials.ConnectionStaName = loginRespInfo.body.staname;
                        // The password comes from the request that was sent, because the reply
                        // body carries no password field here.
                        var req = processor.Request as InfrastructureEntity.Protocol.LoginReqInfo;
                        userCredentials.Pwd = req.body.pwd;

                        //缓存Authentication返回的用户凭证信息.
                        this.container.AddService(typeof(Credentials), this.userCredentials);
                        //缓存Authentication返回的授权信息.
                        license = loginRespInfo.body.Licinfo;
                        // compantName is kept so the logo text can show the company both here and
                        // in tcpNetworkService_ConnectionDisabledEvent.
                        compantName = license.name;
                        this.container.AddService(typeof(LicenseInfo), this.license);

                        ////启动授权计时器
                        ThreadPool.QueueUserWorkItem(o =>
                        {
                            // Runs in a thread-pool work item, so the reply handler continues to
                            // the cache writes below without waiting for the main form. Any
                            // license status other than Succeed brings up the about form and then
                            // shuts down.
                            if (PCInfo.CreateInstance().CheckLicense() != LicenseStatus.Succeed)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    // Looks for the authentication window by comparing each open
                                    // window's ToString() with a full type name, and activates the
                                    // first match.
                                    foreach (Window window in Application.Current.Windows)
                                    {
                                        var window2 = window as Window;
                                        if (window2 != null)
                                        {
                                            if (window2.ToString() == "Selrevan.Client.Plugins.UserAuthentication.AuthenForm")
                                            {
                                                window2.Activate();
                                                break;
                                            }
                                        }
                                    }
                                    // ShowDialog blocks until the about form closes; Shutdown then
                                    // ends the application, followed by ResertSystem.
                                    var form = new SelrevanAboutForm(container);
                                    form.ShowDialog();
                                    Application.Current.Shutdown();
                                ResertSystem();
                                }));
                            }
                            
                           
                            // The license timer is started before InitMainForm builds the main
                            // form and GetActiveAlarm fetches current alarms.
                            licTimer.Start();
                            InitMainForm();
                            GetActiveAlarm();
                            // Hides _authenWindow, which is set on the first run to the first open
                            // window whose handle differs from the main window's. Once set, it is
                            // kept, so ReAuthen_ReceivedMSGEvent can show and hide the same window
                            // later.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                var mainWindowPtr = new System.Windows.Interop.WindowInteropHelper(this).Handle;
                                foreach (Window window in Application.Current.Windows)
                                {
                                    if (new System.Windows.Interop.WindowInteropHelper(window).Handle != mainWindowPtr)
                                    {
                                        if (_authenWindow == null)
                                        {
                                            _authenWindow = window;
                                        }
                                        _authenWindow.Visibility = System.Windows.Visibility.Hidden;
                                        break;
                                    }
                                }
                            }));
                            // The flag ensures the reconnect handler is attached to
                            // tcpNetworkService only once, even when login succeeds several times
                            // in one run.
                            if (_isInitConnectionSucceedEvent == false)
                            {
                                tcpNetworkService.ConnectionSucceedEvent += new ConnectionSucceedHandler(tcpNetworkService_ConnectionSucceedEvent);
                                _isInitConnectionSucceedEvent = true;
                            }
                            // Passes a builder parsed from the TCP connection string to
                            // SyncFTPSrvConnectionConfig, so the FTP settings follow the server
                            // the client is connected to.
                            SyncFTPSrvConnectionConfig(new SelrevanCenterSrvConnectionStringBuilder(tcpNetworkService.ConnectionString));

                            // On this success path failMsg is still empty, so ShowTipMsg receives
                            // an empty message.
                            if (ShowTipMsg != null)
                            {
                                ShowTipMsg(failMsg, false);
                            }

                            // The logo reads display name, company in 【】 brackets, then the
                            // localized ON label. For example, display name A and company B give
                            // "A【B】--" followed by that label.
                            labLogoText.Dispatcher.Invoke(new Action(() =>
                            {
                                labLogoText.Content = string.Format("{0}【{1}】--{2}", ConfigurationManager.AppSettings["TheSoftwareDisplayName"], compantName, Utils.Localize("ui.mainwindow.ON"));
                            }));
                            Dispatcher.Invoke(new Action(() =>
                            {
                                Visibility = System.Windows.Visibility.Visible;
                            }));
                            // BeginInvoke queues the title change without waiting, after the
                            // synchronous call that makes the window visible.
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                Title = ConfigurationManager.AppSettings["TheSoftwareDisplayName"];
                            }));

                        });

                        // Back on the reply handler's thread, the last server IP and user code are
                        // written to Login.cache in the current working directory.
                        Utils.SetINI("login", "ip", authForm.IP, Environment.CurrentDirectory + "\\Login.cache");
                        Utils.SetINI("login", "user", authForm.UserCode, Environment.CurrentDirectory + "\\Login.cache");
                        //登录过的IP和用户
                        var fisrtLoginedList = "{\"127.0.0.1\":[\"admin\"]}";
                        string loginList = Utils.GetINI("login", "LoginList", fisrtLoginedList, Environment.CurrentDirectory + "\\Login.cache");
                        Dictionary<string, List<string>> loginedList = jsonSerializerService.Deserializ<Dictionary<string, List<string>>>(loginList);
                        if (!loginedList.ContainsKey(authForm.IP))
                        {
                            loginedList.Add(authForm.IP, new List<string>() { authForm.UserCode });
                        }
                        else if (!loginedList[authForm.IP].Contains(authForm.UserCode))
                        {
                            loginedList[authForm.IP].Add(authForm.UserCode);
                        }
                        Utils.SetINI("login", "LoginList", jsonSerializerService.Serialize(loginedList), Environment.CurrentDirectory + "\\Login.cache");

                        // GetBrowserVersion throws if the registry holds neither version value or
                        // the major version is below 7. Below 11 the handler only logs; for 11 it
                        // writes emulation mode 11000 for this executable.
                        int verion = GetBrowserVersion();
                        if (verion < 11)
                        {
                            Log.WinLog.WriteError(string.Format("系统当前IE版本太低，升级到IE11.0"));
                        }
                        else
                        {
                            SetWebBrowserFeatures(11);
                        }
                        break;
                    case (int)ResponseCode.UserNameIsNull:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userNameIsNull"), authForm.UserCode);
                        break;
                    case (int)ResponseCode.UserPwdError:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userPwdError"), authForm.UserCode);
                        break;
                    case (int)ResponseCode.UserInvalidStatus:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userInvalidStatus"), authForm.UserCode);
                        break;
                    case (int)ResponseCode.VerificationisSend:
                        // The login form is updated with extrainfo from the reply before the fixed
                        // "code sent" tip is shown.
                        authForm.AuthenForm.UpdateLoginForm(loginRespInfo.body.extrainfo);
                        failMsg = string.Format("验证码已发送", authForm.UserCode);
                        break;
                    case (int)ResponseCode.VerificationError:
                        failMsg = string.Format("短信验证码错误或已过时", authForm.UserCode);
                        break;
                    case (int)ResponseCode.VerificationCanotSend:
                        failMsg = string.Format("短信验证码无法发送", authForm.UserCode);
                        break;
                    case (int)ResponseCode.UserLoginOtherDest:
                        failMsg = string.Format("本用户已在其他地方登录", authForm.UserCode);
                        break;
                    case (int)ResponseCode.UserLoginOnceTime:
                        // Sets no failMsg. On the UI thread it shows a message box, calls
                        // closeCCTV, sets shutdownMode to ClickExitButton and shuts the
                        // application down.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            SelrevanMessageBox.Show(this,"用户已被禁止登录,软件已强制退出");
                            closeCCTV();
                            this.shutdownMode = AppShutdownMode.ClickExitButton;
                            Application.Current.Shutdown();

                        }));
                        break;
                    case (int)ResponseCode.UserForbidLogin:
                        failMsg = string.Format("用户已被禁止登录", authForm.UserCode);
                        break;
                    case (int)ResponseCode.NeedCardVerify:
                        // Switches the login form to card mode before showing the "card
                        // verification needed" tip.
                        authForm.AuthenForm.UpdateLoginForm("card");
                        failMsg = string.Format("需要进行卡验证！", authForm.UserCode);
                        break;
                    case (int)ResponseCode.AuthenticationInvalid:
                        failMsg = string.Format("卡验证失败！请确认卡的所有者.", authForm.UserCode);
                        break;
                    default:
                        // Any retcode not listed above gets the localized unknown-exception text
                        // with the form's user code.
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userUnknownException"), authForm.UserCode);
                        break;
                }
                // Each non-empty failMsg is shown once here. Success and UserLoginOnceTime leave
                // it empty, so they show nothing at this point.
                if (!string.IsNullOrEmpty(failMsg) && ShowTipMsg != null)
                {
                    ShowTipMsg(failMsg, false);
                }

            }
        }



        /// <summary>
        /// 启动本地HTTP监听
        /// </summary>
        public void StartListener()
        {
            // Creates the listener only on the first call; later calls do nothing while listener
            // is set.
            if (listener == null)
            {
                try
                {
                    listener = new HttpListener();
                    // The + wildcard binds the path on port 7767 for any host name. On Windows
                    // this normally needs a URL reservation or elevated rights; otherwise Start
                    // throws and the catch closes the listener and logs the error.
                    string prefix = "http://+:7767/OpenIOTMAP/";
                    listener.Prefixes.Add(prefix);
                    listener.Start();
                    // Starts the accept loop; MainProcess re-arms it for every request.
                    listener.BeginGetContext(MainProcess, null);
                }
                catch (Exception e)
                {
                    listener.Close();
                    Log.WinLog.WriteError(e.Message + "===>" + e.StackTrace);
                }

            }
        }
        /// <summary>
        /// 主程序
        /// </summary>
        /// <param name="ar"></param>
        private void MainProcess(IAsyncResult ar)
        {
            // Completes the pending request, then calls BeginGetContext again right away, so the
            // next request can be accepted while this one is handled.
            HttpListenerContext context = listener.EndGetContext(ar);
            listener.BeginGetContext(MainProcess, null);
            HttpListenerResponse response = context.Response;
            response.AddHeader("Server", "Cms\u00A0Server\u00A0V0.0.1");

            // Requests not coming from the local machine get 403 and an empty body.
            if (!context.Request.IsLocal)
            {
                response.StatusCode = (int)HttpStatusCode.Forbidden;
                response.Close();
                return;
            }

            StringBuilder responseString = new StringBuilder("请求:");
            try
            {
                // Only the first query parameter is read: its key picks the action and its value
                // is the id. For example, ?map_id=12 opens monitor map 12. An unknown key or an
                // empty value skips the switch and returns only the prefix and a timestamp.
                if (context.Request.QueryString.Count > 0)
                {
                    var mapid = context.Request.QueryString[0];
                    var key = context.Request.QueryString.Keys[0].ToString();
                    if (!string.IsNullOrEmpty(mapid))
                    {
                        switch (key)
                        {
                            case "mapid":
                                // Dispatcher.Invoke blocks this listener thread until the UI work
                                // finishes. An exception thrown there reaches the catch below and
                                // becomes a 500.
                                Dispatcher.Invoke(new Action(() =>
                                {

                                    // Loads ProblemFeedback if it is not loaded yet. If loading
                                    // fails, the action stops, but the reply text below still
                                    // reports the map as opened.
                                    if (!pluginManager.IsContainsLoadedPlugin("ProblemFeedback") && !pluginManager.LoadPlugin("ProblemFeedback")) { return; };
                                    // Minimizing first and then setting Maximized until
                                    // WindowState reads Maximized brings the window forward
                                    // maximized before it is activated.
                                    this.WindowState = System.Windows.WindowState.Minimized;
                                    while (WindowState != System.Windows.WindowState.Maximized)
                                    {
                                        this.WindowState = System.Windows.WindowState.Maximized;
                                    }
                                    this.Activate();
                                    var pluginInstance = pluginManager.GetPluginInstance("ProblemFeedback");
                                    ((IApplicationProvider)pluginInstance).Application.CallService("OpenIOTMAP", new object[] { mapid }, null);

                                }));
                                responseString.AppendLine(string.Format("打开综合监控地图{0}", mapid));
                                break;
                            case "map_id":
                                Dispatcher.Invoke(new Action(() =>
                                {

                                    // The map_id and video_id actions both require the
                                    // MonitorManage plugin; if it cannot be loaded, the failure is
                                    // logged and the action stops.
                                    if ((!pluginManager.IsContainsLoadedPlugin("MonitorManage") && !pluginManager.LoadPlugin("MonitorManage")))
                                    {
                                        Log.WinLog.WriteError("Nav Plugin And LinksManage Failed!");
                                        return;
                                    }

                                    WindowState = System.Windows.WindowState.Minimized;
                                    while (WindowState != System.Windows.WindowState.Maximized)
                                    {
                                        WindowState = System.Windows.WindowState.Maximized;
                                    }
                                    this.Activate();
                                    if (!string.IsNullOrEmpty(mapid))
                                    {
                                        // OpenMapByParameter receives the id followed by two zero
                                        // arguments.
                                        container.CallService("OpenMapByParameter", new object[] { mapid, 0, 0 }, null);
                                    }
                                }));
                                responseString.AppendLine(string.Format("打开监控地图{0}", mapid));
                                break;
                            case "video_id":
                                Dispatcher.Invoke(new Action(() =>
                                {

                                    if ((!pluginManager.IsContainsLoadedPlugin("MonitorManage") && !pluginManager.LoadPlugin("MonitorManage")))
                                    {
                                        Log.WinLog.WriteError("Nav Plugin And LinksManage Failed!");
                                        return;
                                    }

                                    WindowState = System.Windows.WindowState.Minimized;
                                    while (WindowState != System.Windows.WindowState.Maximized)
                                    {
                                        WindowState = System.Windows.WindowState.Maximized;
                                    }
                                    this.Activate();
                                    if (!string.IsNullOrEmpty(mapid))
                                    {
                                        // The camera request is sent as opencamera_req with a
                                        // parameter list: ScadaRealNodeId set to the id and
                                        // CameraPlayType set to "0".
                                        List<CommandParamenterEntity> paramList = new List<CommandParamenterEntity>();
                                        paramList.Add(new CommandParamenterEntity { Key = "ScadaRealNodeId", Value = mapid });
                                        paramList.Add(new CommandParamenterEntity { Key = "CameraPlayType", Value = "0" });
                                        container.ServiceDispatch.Call("opencamera_req", new object[] { paramList }, null);
                                    }
                                }));
                                responseString.AppendLine(string.Format("打开视频{0}", mapid));

                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // A failure sets status 500, but the body is still written below with the text
                // gathered so far and the time.
                response.StatusCode = (int)HttpStatusCode.InternalServerError;
                Log.WinLog.WriteError(e.Message + "===>" + e.StackTrace);
            }

            // Every reply ends with the local time, including 403-free failures and requests that
            // matched no action.
            responseString.AppendLine(DateTime.Now.ToString());

            response.ContentType = "text/plain;charset=UTF-8";
            var buffer = System.Text.Encoding.UTF8.GetBytes(responseString.ToString());

            // Disposing the output stream sends the UTF-8 body and ends the response.
            using (Stream output = response.OutputStream)
            {
                output.Write(buffer, 0, buffer.Length);
            }

        }

        #endregion

        #region 网络状态

        /// <summary>
        /// 设置IE内核渲染
        /// </summary>
        /// <param name="ieVersion"></param>
        private static void SetWebBrowserFeatures(int ieVersion)
        {
            // Returns in design mode, so the designer process writes no registry values.
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) { return; }
            // FeatureControl settings are per-process
            var fileName = Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName);

            // Emulation values are written under HKCU for this executable's file name. For
            // example, ieVersion 11 writes 11000 to FEATURE_BROWSER_EMULATION.
            var mode = GetEmulationMode(ieVersion);
            var featurePrefix = "HKEY_CURRENT_USER\\Software\\Microsoft\\Internet Explorer\\Main\\FeatureControl\\";
            Registry.SetValue(
                featurePrefix + "FEATURE_BROWSER_EMULATION"
                , fileName, mode
                , RegistryValueKind.DWord);
            // The clip-children optimization and GPU rendering features are both switched on with
            // DWORD 1 for the same file name.
            Registry.SetValue(
                featurePrefix + "FEATURE_ENABLE_CLIPCHILDREN_OPTIMIZATION"
                , fileName
                , 1
                , RegistryValueKind.DWord);

            Registry.SetValue(
                featurePrefix + "FEATURE_GPU_RENDERING"
                , fileName
                , 1
                , RegistryValueKind.DWord);

        }

        /// <summary>
        /// 获取当前浏览器版本
        /// </summary>
        /// <returns></returns>
        private static int GetBrowserVersion()
        {
            int browsermajorversion = 0;
            using (
                RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(
                        @"SOFTWARE\Microsoft\Internet Explorer",
                        Microsoft.Win32.RegistryKeyPermissionCheck.ReadSubTree,
                         System.Security.AccessControl.RegistryRights.QueryValues))
            {
                // svcVersion is read first, with Version as the fallback. The major version is the
                // part before the first dot, so "9.x" yields 9. If that part does not parse,
                // browsermajorversion stays 0 and the check below throws.
                object val = rk.GetValue("svcVersion");
                if (null == val)
                {
                    val = rk.GetValue("Version");
                    if (null == val) throw new ApplicationException("Microsoft Internet Explorer is required!");
                }
                int.TryParse(val.ToString().Split('.')[0], out browsermajorversion);
            }
            // Major versions below 7, including a failed parse that leaves 0, throw instead of
            // returning.
            if (browsermajorversion < 7)
            {
                throw new ApplicationException("不支持的浏览器版本!");
            }
            return browsermajorversion;
        }

        /// <summary>
        /// 根据版本获取相应的内核
        /// </summary>
        /// <param name="browserVersion"></param>
        /// <returns></returns>
        private static uint GetEmulationMode(int browserVersion)
        {
            uint mode = 11000; // Internet Explorer 11. Webpages are displayed in IE11 edge mode, regardless of the !DOCTYPE directive. (supported after Win8)
            // Versions 7 through 11 map to the version times 1000. Any other value, such as 12,
            // keeps the 11000 default.
            switch (browserVersion)
            {
                case 7:
                    mode = 7000; // Webpages containing standards-based !DOCTYPE directives are displayed in IE7 Standards mode. 
                    break;
                case 8:
                    mode = 8000; // Webpages containing standards-based !DOCTYPE directives are displayed in IE8 mode.
                    break;
                case 9:
                    mode = 9000; // Internet Explorer 9. Webpages containing standards-based !DOCTYPE directives are displayed in IE9 mode.     
                    break;
                case 10:
                    mode = 10000; // Internet Explorer 10.
                    break;
                case 11:
                    mode = 11000; // Internet Explorer 11
                    break;
                default:
                    break;
            }
            return mode;
        }

        /// <summary>
        /// Tcp网络连接事件(加载平台完成后才建立链路)
        /// </summary>
        /// <param name="network"></param>
        private void tcpNetworkService_ConnectionSucceedEvent(INetworkService network)
        {
            // Stores the connected service and marks the status Connected before choosing how to
            // log in.
            this.tcpNetworkService = network;
            CurrentStatus = PlatStatus.Connected;

            // With credentials already present, a non-normal login mode restarts the application,
            // while normal mode logs in again with the stored user code and password. Without
            // credentials this is a first login using the form's user code, password and auth
            // code.
            if (UserCredentials != null)
            {
                if (authForm.LoginMode != LoginMode.NormalMode)
                {
                    // Writes relogintip = "1" to the executable's config and refreshes appSettings
                    // before restarting. The key must already exist, because the settings indexer
                    // returns null for a missing key.
                    Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    config.AppSettings.Settings["relogintip"].Value = "1";
                    config.Save(ConfigurationSaveMode.Modified);
                    ConfigurationManager.RefreshSection("appSettings");

                    // On the UI thread it calls closeCCTV, sets shutdownMode to ClickResertButton,
                    // shuts down and then calls ResertSystem.
                    Dispatcher.Invoke(new Action(() =>
                    {  closeCCTV(); this.shutdownMode = AppShutdownMode.ClickResertButton;
                        Application.Current.Shutdown();
                        ResertSystem();
                        
                    }));
                }
                else
                {
                    ReSendAuthenInfo(UserCredentials.Ucode, UserCredentials.Pwd);
                }
            }
            else
            {
                //连网时发送用户鉴权信息            
                SendAuthenInfo(authForm.UserCode, authForm.Password, authForm.AuthCode);
            }
            // After the login request is sent or the restart is started, the title switches to the
            // localized ON label.
            Dispatcher.Invoke(new Action(() =>
            {
                Title = string.Format("{0}--{1}", Utils.Localize("ui.Plat.label.logotext"), Utils.Localize("ui.mainwindow.ON"));
            }));
        }

        /// <summary>
        /// Tcp网络连接断开事件(加载平台完成后才建立链路)
        /// </summary>
        private void tcpNetworkService_ConnectionDisabledEvent(INetworkService network)
        {
            // Marks the status Disconnected both here and inside the UI call. The title and logo
            // switch to the OFF label, and the logo keeps the company name cached at login.
            this.tcpNetworkService = network;
            CurrentStatus = PlatStatus.Disconnected;

            Dispatcher.Invoke(new Action(() =>
            {
                Title = string.Format("{0}--{1}", Utils.Localize("ui.Plat.label.logotext"), Utils.Localize("ui.mainwindow.OFF"));
                this.labLogoText.Content = string.Format("{0}【{1}】--{2}", ConfigurationManager.AppSettings["TheSoftwareDisplayName"], compantName, Utils.Localize("ui.mainwindow.OFF"));
                CurrentStatus = PlatStatus.Disconnected;
            }));
        }
        #endregion

        #region 重新发送鉴权及刷新请求
        /// <summary>
        /// 重新发送鉴权信息(用于平台加载完因网络原因没有获取列表数据而重新连接后发送登录鉴权信息)
        /// </summary>
        private void ReSendAuthenInfo(string userCode, string password)
        {
            // Sends the same login_req as SendAuthenInfo but without an auth code, with replies
            // going to ReAuthen_ReceivedMSGEvent. It requires an INetworkService to be registered,
            // because there is no null check before BeginSend.
            LoginReqInfo loginReqInfo = new LoginReqInfo();
            loginReqInfo.head.fc = "login_req";
            loginReqInfo.head.type = ProtocolBase.Protocol_Type.Null;

            loginReqInfo.body.ucode = userCode;
            loginReqInfo.body.pwd = password;
            loginReqInfo.body.systembizversion = CommonConst.SystemBizVersion;

            var _processor = (container.GetService(typeof(ISelrevanMessageProcessorFactory)) as ISelrevanMessageProcessorFactory).CreateInstance();
            _processor.Request = loginReqInfo;
            _processor.Request.head.desc = string.Format(Utils.Localize("message.mainwindow.userLogin"), userCode);
            // += on a fresh processor attaches the re-login handler as its only reply callback.
            _processor.ResponseProcessorMessageEvent += new CommunicationReceivedMSGEventHandler(ReAuthen_ReceivedMSGEvent);
            INetworkService networkService = container.GetService(typeof(INetworkService)) as INetworkService;
            networkService.BeginSend(_processor);
        }

        /// <summary>
        /// 重新接收登录服务端响应信息并处理,并启动及服务。
        /// </summary>
        /// <param name="processor"></param>
        private void ReAuthen_ReceivedMSGEvent(ISelrevanMessageProcessor processor)
        {
            // The reply is read as ProtocolBase, and only a login_resp with a successful stat is
            // handled further, as in Authen_ReceivedMSGEvent.
            var response = processor.Response;

            IJsonSerializerService jsonSerializerService = container.GetService(typeof(IJsonSerializerService)) as IJsonSerializerService;
            ProtocolBase protocolBase = jsonSerializerService.Deserializ<ProtocolBase>(response);
            string failMsg = string.Empty;
            if (protocolBase.head.fc == "login_resp")
            {
                var loginRespInfo = jsonSerializerService.Deserializ<LoginRespInfo>(response);
                if (loginRespInfo.head.stat != (int)StatEnum.Success)
                { return; }
                // req supplies the user code used in failure texts and the password stored in the
                // new credentials.
                var req = processor.Request as InfrastructureEntity.Protocol.LoginReqInfo;
                switch (loginRespInfo.head.retcode)
                {
                    case (int)ResponseCode.Success:
                        // Rebuilds the credentials in the field but, unlike the first login, does
                        // not register them in the container again or check the license.
                        userCredentials = new Credentials();
                        userCredentials.Id = loginRespInfo.body.id;
                        userCredentials.Ucode = loginRespInfo.body.ucode;
                        userCredentials.Name = loginRespInfo.body.name;
                        userCredentials.Type = loginRespInfo.body.type;
                        userCredentials.Status = loginRespInfo.body.status;
                        userCredentials.StaId = loginRespInfo.body.staid;
                        userCredentials.StaName = loginRespInfo.body.staname;
                        userCredentials.Pwd = req.body.pwd;
                        userCredentials.ConnectionStaid = loginRespInfo.body.staid;
                        userCredentials.ConnectionStaName = loginRespInfo.body.staname;

                        // InitGlobalDataService(false) runs before the global data service is
                        // taken from the container. That service then reloads all SCADA devices
                        // and has SetStat(true) applied.
                        InitGlobalDataService(false);

                        #region 重新登录后需要重新查询当前监控地图状态

                        IGlobalDataService globalDataService = container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
                        globalDataService.RefreshGlobalData(GlobalDataEnum.ALL_SCADA_DEVICE);
                        globalDataService.SetStat(true);

                        #endregion
                        // Each timer starts only when its refresh interval is positive;
                        // UpdateTimer follows the alarm interval.
                        if (eventRowRefreshInterval > 0)
                        {
                            EventTimer.Start();
                        }

                        if (alarmRowRefreshInterval > 0)
                        {
                            AlarmTimer.Start();
                            UpdateTimer.Start();
                        }

                        // If the authentication window is showing, it is hidden and the main
                        // window is shown. _authenWindow must already have been set by the first
                        // login's work item.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            if (_authenWindow.Visibility == Visibility.Visible)
                            {
                                _authenWindow.Visibility = Visibility.Hidden;
                                Visibility = System.Windows.Visibility.Visible;
                            }
                            labLogoText.Content = string.Format("{0}【{1}】--{2}", ConfigurationManager.AppSettings["TheSoftwareDisplayName"], compantName,Utils.Localize("ui.mainwindow.ON"));           
                        }));
                        break;
                    case (int)ResponseCode.UserNameIsNull:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userNameIsNull"), req.body.ucode);
                        break;
                    case (int)ResponseCode.UserPwdError:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userPwdError"), req.body.ucode);
                        break;
                    case (int)ResponseCode.UserInvalidStatus:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userInvalidStatus"), req.body.ucode);
                        break;
                    case (int)ResponseCode.ExistException:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userLoginException"), req.body.ucode);
                        break;
                    // Reuses the first-login handling for the verification codes, but these tips
                    // use fixed texts and ignore the user code argument.
                    case (int)ResponseCode.VerificationisSend:
                        authForm.AuthenForm.UpdateLoginForm(loginRespInfo.body.extrainfo);
                        failMsg = string.Format("验证码已发送", authForm.UserCode);
                        break;
                    case (int)ResponseCode.VerificationError:
                        failMsg = string.Format("短信验证码错误或已过时", authForm.UserCode);
                        break;
                    case (int)ResponseCode.VerificationCanotSend:
                        failMsg = string.Format("短信验证码无法发送", authForm.UserCode);
                        break;
                    case (int)ResponseCode.UserLoginOtherDest:
                        failMsg = string.Format("本用户已在其他地方登录", authForm.UserCode);
                        break;
                    default:
                        failMsg = string.Format(Utils.Localize("message.mainwindow.userUnknownException"), req.body.ucode);
                        break;
                }

                // loginRetMsg keeps the latest failure text, which is empty when Success ran.
                loginRetMsg = failMsg;
                if (!string.IsNullOrEmpty(failMsg))
                {
                    // Credentials are cleared on every failure except ExistException. After that,
                    // the next ConnectionSucceedEvent sends a first login from the form's values
                    // instead of a silent re-login.
                    if (protocolBase.head.retcode != (int)ResponseCode.ExistException)
                    {
                        UserCredentials = null;
                    }
                    // Queued without waiting: the main window is hidden, the tip is shown, and the
                    // authentication window is made visible again.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Visibility = System.Windows.Visibility.Hidden;              
                        if (ShowTipMsg != null)
                        {
                            ShowTipMsg(failMsg, false);
                        }
                         _authenWindow.Visibility = Visibility.Visible;
                    }));
                }
            }
        }

        /// <summary>
        /// 平台总线调用事件
        /// </summary>
        /// <param name="param"></param>
        private void container_PlatBusEventRised(Hashtable param)
        {
            // Ignores null tables, empty tables and tables without a Command key.
            if ((param != null) && (param.Keys.Count > 0) && param.Contains("Command"))
            {
                string cmdType = param["Command"].ToString();
                switch (cmdType)
                {
                    // The broadcast command shows value1 inside the localized notification text,
                    // so value1 must be present in the table.
                    case "广播给所有人":
                        {
                            SelrevanMessageBox.Show(this,
                                                  string.Format(
                                                      Utils.Localize(
                                                          "message.mainwindow.NotificationResponse"),
                                                      param["value1"].ToString()));
                        }
                        break;
                    case "UserAuthenticationResponse":
                        {
                            // A missing or non-Credentials entry means the login was cancelled: a
                            // message is shown and the window closes. Otherwise a welcome with the
                            // user's name is shown before InitApplicationService runs.
                            UserCredentials = param["Credentials"] as Credentials;
                            if (UserCredentials == null)
                            {
                                SelrevanMessageBox.Show(this,
                                                      Utils.Localize(
                                                          "message.mainwindow.userCancelLogin"));
                                this.Close();
                                break;
                            }
                            SelrevanMessageBox.Show(this,
                                                  string.Format(
                                                      Utils.Localize(
                                                          "message.mainwindow.welcome"), UserCredentials.Name));
                            InitApplicationService();
                        }
                        break;
                    default: break;
                }

            }
        }

        #endregion
    }
}
