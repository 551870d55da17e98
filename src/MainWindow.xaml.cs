/*
 * Main shell window of a plugin-based WPF client. The constructor sets theme and culture, starts
 * FTP and voice setup on a pool thread, prepares foundation services and status bar data, then
 * loads the user-authentication plugin and shows its login window. The login request itself is
 * sent from the ConnectionSucceedEvent handler that ShowAuthenWindow subscribes. Window_Loaded
 * then applies the custom chrome, maximizes, hides AvalonDock drop-down buttons, builds the menu
 * and can start an HTTP listener. Plugins hosted as dock documents are hidden or unloaded when
 * closed, and the exit button cleans up CCTV before shutting the application down.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Infrastructure;
using Microsoft.Windows.Shell;
using Selrevan.Client.Common;
using Selrevan.Client.Common.Consts;
using Selrevan.Client.Common.FTP;
using Selrevan.Client.Common.Log;
using Selrevan.Client.Common.Voice;
using Selrevan.Client.Framework;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity;
using static Selrevan.Client.InfrastructureEntity.Protocol.GetDictionaryRespInfo;
using static Selrevan.Client.InfrastructureEntity.Protocol.StatNotifyRespInfo;
using Selrevan.Client.InfrastructureEntity.Protocol.System;
using Selrevan.Client.Plat.Entity;
using Xceed.Wpf.AvalonDock.Layout;
using Selrevan.Client.Common.Controls;
using Selrevan.Client.Common.Forms.Entity;
using Selrevan.Client.Common.Forms;
using System.Net.Sockets;
using System.Diagnostics;

namespace Selrevan.Client.Plat
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>

    public partial class MainWindow : Window
    {
        /// <summary>
        /// Shared service container; CurrentStatus forwards to its State, and services such as
        /// ICCTVPlaySetting and IMainContentAreaService are fetched from it with GetService.
        /// </summary>
        private ISelrevanContainer container;
        private IPluginManager pluginManager;
        /// <summary>
        /// Read by InitMainForm to show the user code, name and station in the header.
        /// </summary>
        private Credentials userCredentials; //登录帐号的权限信息值对象
        private LicenseInfo license;
        /// <summary>
        /// Resolved from the container on the first ShowAuthenWindow call and reused afterwards;
        /// its tip handlers are attached to this window's ShowTipMsg and ShowJustTipMsg events.
        /// </summary>
        private IAuthenticationFormService authForm;
        /// <summary>
        /// Its ConnectionSucceedEvent gets this window's handler exactly once, guarded by
        /// _isInitConnectionSucceedEvent.
        /// </summary>
        private INetworkService tcpNetworkService;
        private IJsonSerializerService jsonSerilizer;
        private IEncryptionService encryptionService;
        private ICompressService compressService;
        private ISelrevanMessageProcessorFactory msgProcFactoryService;
        private IGlobalDataService globalDataService;
        private ICCTVPlaySetting CCTVPlaySetting = null;
        private IMainContentAreaService mainContentAreaService;
        private INavigationService navigationService;
        private IConfigService configService;
        private IStatusBarService statusBarService;
        private ILocalDeviceService deviceService;
        private IMainMenuService mainMenuService;
        private IToolBarService toolbarService;
        private ILocalStorageService localStorageService;
        private IDataUpDownService localUpDownService;
        private IReadCardService localReadCardService;
        private ILocalLinkPolicyService localLinkPolicyService;
        /// <summary>
        /// Filled from the FilterFuncName app setting in the constructor.
        /// </summary>
        private string filterFuncName;
        private string PROBLEMFEEDBACK_PLUGIN_NAME = "ProblemFeedback";
        private ObservableCollection<Selrevan.Client.InfrastructureEntity.Protocol.System.GetSysVersionRespInfo.GetSysVersion> vers;
        private int login_fail_times = 0;
        private int max_login_fail_times = 5;
        private List<string> PluginOrder = new List<string>();//需要按时间排序的插件对象
        private List<PluginEntity> orderlist = new List<PluginEntity>();
        private string readerVerListViewWinID = "ReaderSystemVersionListWindow";
        /// <summary>
        /// Set after the ConnectionSucceedEvent handler is attached. ShowAuthenWindow can run more
        /// than once, and without this flag each call would add another delegate, so one connect
        /// would run the login handler several times.
        /// </summary>
        private bool _isInitConnectionSucceedEvent = false;
        private string loginRetMsg = string.Empty;
        private Window _authenWindow = null;
        private List<string> cacheList = new List<string>();
        /// <summary>
        /// Starts as Other; SystemClose_Click sets ClickExitButton before calling Shutdown, so the
        /// mode is already set while the application shuts down.
        /// </summary>
        private AppShutdownMode shutdownMode = AppShutdownMode.Other;//关闭模式
        /// <summary>
        /// Static, so one listener is shared by every MainWindow instance; StartListener is only
        /// reached when the IsHttpListener setting is true.
        /// </summary>
        private static HttpListener listener;
        private int cachenum = 0;
        private const string userEventfilterLocalConfig = "UserEventfilterLocalConfig";
        private UserEventfilterLocalConfigEntity userEventfilterLocalConfigEntity = new UserEventfilterLocalConfigEntity();
        private bool EventInfoFilter = false;
        /// <summary>
        /// Read during field initialization, before the constructor body runs, so it is already set
        /// when the constructor calls UserAuthentication.
        /// </summary>
        private string USER_AUTHENTICATION_PLUGIN_NAME = ConfigurationManager.AppSettings["UserAuthentication"];//用户认证插件名
        // 许可证后期到点弹出窗体
        private DispatcherTimer licTimer = new DispatcherTimer();
        private string compantName = "Demo";
        /// <summary>
        /// Has no storage of its own; both accessors go straight to container.State.
        /// </summary>
        public PlatStatus CurrentStatus
        {
            get { return this.container.State; }
            set { this.container.State = value; }
        }
        public Credentials UserCredentials
        {
            get { return userCredentials; }
            set { userCredentials = value; }
        }

        public LicenseInfo License
        {
            get { return license; }
        }
        public string CompantName
        {
            get { return compantName; }
        }
        #region 委托、事件
        private DispatcherOperaListDelegate dispatcherOperaListDelegate;
        private DispatcherEventListDelegate dispatcherEventListDelegate;
        private DispatcherActiveAlarmListDelegate dispatcherActiveAlarmListDelegate;
        private DispatcherActiveAlarmCountDelegate dispatcherActiveAlarmCountDelegate;
        /// <summary>
        /// 显示提示信息（显示一段时间，自动消失）
        /// </summary>
        public event ShowTipMsgEventHandler ShowTipMsg;
        /// <summary>
        /// 显示提示信息（会一只显示，直到新的信息或者空消除）
        /// </summary>
        public event ShowJustTipMsgEventHandler ShowJustTipMsg;
        #endregion

        private IEventInfo dgAlarm_selecteditem;
        private List<GetDictionaryRespBody> _eventPropertys;
        private StatusBarService activeAlarmService;
        private Storyboard activeAlarmStoryboard;
        private bool isActiveAlarmStoryboardBegin;

        #region 事件项目
        // 事件过滤条件
        private ObservableCollection<IOperateInfo> FilterList = new ObservableCollection<IOperateInfo>();
        private ObservableCollection<StatNotifyRespBodyWithGroupName> EventFilterList = new ObservableCollection<StatNotifyRespBodyWithGroupName>();

        private ObservableCollection<IOperateInfo> operaList = new ObservableCollection<IOperateInfo>();
        private ObservableCollection<StatNotifyRespBody> eventList = new ObservableCollection<StatNotifyRespBody>();
        private ObservableCollection<StatNotifyRespBodyWithGroupName> eventListWithGroupName = new ObservableCollection<StatNotifyRespBodyWithGroupName>();
        private bool alarmRefreshSwitch = true;
        private bool eventRefreshSwitch = true;

        /// <summary>
        /// 报警事件业务编号主键
        /// </summary>
        private HashSet<int> alarmEventPropertyNoList = new HashSet<int>();
        /// <summary>
        /// Win32 show-window command values, the nCmdShow argument of ShowWindowAsync below.
        /// </summary>
        private const int SW_HIDE = 0;
        private const int SW_SHOWNORMAL = 1;
        private const int SW_SHOWMINIMIZED = 2;
        private const int SW_SHOWMAXIMIZED = 3;
        private const int SW_SHOWNOACTIVATE = 4;
        private const int SW_RESTORE = 9;
        private const int SW_SHOWDEFAULT = 10;
        private int maxCommonEventRowCount = 100;//最大保存事件记录数
        private int maxOperateRowCount = 200;//最大保存操作记录数

        private int eventRowRefreshInterval = 3;//事件刷新间隔时间
        private int alarmRowRefreshInterval = 3;//报警刷新间隔时间
        private DispatcherTimer EventTimer = new DispatcherTimer();//消防消息定时器
        private DispatcherTimer AlarmTimer = new DispatcherTimer();//报警消息定时器
        private DispatcherTimer UpdateTimer = new DispatcherTimer();//弹出报警窗口定时器

        private List<StatNotifyRespBody> noTimelyEventList = new List<StatNotifyRespBody>();//等待处理的消防数据缓存
        private List<IEventInfo> noTimelyAlarmList = new List<IEventInfo>();//等待处理的报警数据缓存
        private int selectedStatCode = -1;//操作记录过滤的状态码，-1为全部
        private List<DicItemEntity> dicItemList = new List<DicItemEntity>();//缓存字典表
        private List<MachineEntity> machines = new List<MachineEntity>();//待监控的机器列表
        #endregion

        #region Win32
        /// <summary>
        /// With PreserveSig false a failing HRESULT surfaces as an exception and the bool is the
        /// out value. OnStateChanged uses the result to pick the maximized margin.
        /// </summary>
        [DllImport("dwmapi.dll", PreserveSig = false)]
        public static extern bool DwmIsCompositionEnabled();

        /// <summary>
        /// Win32 calls for window activation; ShowWindowAsync takes one of the SW_ values declared
        /// above.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool IsZoomed(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowThreadProcessId(IntPtr hWnd, IntPtr ProcessId);

        [DllImport("user32.dll")]
        private static extern IntPtr AttachThreadInput(IntPtr idAttach, IntPtr idAttachTo, int fAttach);
        #endregion

        #region INIT

        /// <summary>
        /// Setup order matters here: theme and culture are applied first, then foundation services
        /// and status bar data are prepared, and only then is the login plugin loaded and shown.
        /// The license timer is configured at the end, and the big-screen layout is applied last.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            // Writes error.dmp with the Normal option for any unhandled exception in the domain;
            // the handler only dumps and does not stop the process from terminating.
            AppDomain.CurrentDomain.UnhandledException += (obj, args) =>
            {
                MiniDump.TryDump("error.dmp", MiniDump.Option.Normal);
            };

            //初始化Ftp服务器
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                // FTP initialization and voice-device creation run on a pool thread so the window
                // does not wait for them. Each has its own try, so an FTP failure does not skip
                // the voice setup, and errors are only logged.
                try
                {
                    TcpFTP.Init();
                }
                catch (Exception ex)
                {
                    WinLog.WriteError(ex.Message + "===>" + ex.StackTrace);
                }
                // Instance is read only for the side effect of setting up the voice device; the
                // local variable is not used.
                try
                {
                    //重新初始化用于语音提示的声音播放设备
                    var voiceDevice = DotNetSpeechVoice.Instance;
                }
                catch (Exception ex)
                {
                    WinLog.WriteError(string.Format("初始化语音组件异常，请安装后使用，异常消息--{0}，异常堆栈--{1}", ex.Message, ex.StackTrace));
                }
            });

            //开始初始化皮肤
            var theme = Properties.Settings.Default.CurrentTheme;
            // An empty or missing saved theme falls back to BlackPearlMetro.
            if (string.IsNullOrEmpty(theme))
            {
                theme = "BlackPearlMetro";
            }

            SetTheme(theme);
            this.filterFuncName = ConfigurationManager.AppSettings["FilterFuncName"];

            //开始初始化语言环境
            string culture = string.Empty;
            // If the Culture setting is null, Trim throws and the exception is swallowed. culture
            // then stays empty, and the next step turns it into zh-CN. A saved value of " en-US "
            // becomes "en-US".
            try
            {
                culture = Properties.Settings.Default.Culture.Trim();
            }
            catch (Exception)
            {

            }
            culture = string.IsNullOrEmpty(culture) ? "zh-CN" : culture;
            SetCulture(culture);
            #region 事件绑定
            //引用工具条事件
            this.imgLogo.MouseLeftButtonDown += new MouseButtonEventHandler(imgLogo_MouseLeftButtonDown);
            #endregion
            #region 界面显示前初始化


            //显示系统基础服务（布局之前）
            InitFoundationService();

            //初始化状态栏数据
            InitStatusBarData();

            //根据选中用户认证插件的不同进行认证在控制界面UI
            UserAuthentication();


            #endregion
            // Thirty-minute period; each tick rechecks the license in licTimer_Tick.
            licTimer.Interval = new TimeSpan(0, 30, 0);
            licTimer.Tick += new EventHandler(licTimer_Tick);

            #region 专用于需要大屏幕客户端功能
            //大屏幕应用初始化更改界面
            if (CommonConst.SystemBizVersion == 1)
            {
                // Big-screen mode when SystemBizVersion is 1: column 0 and row 1 shrink to zero
                // and the nav button, menu, logo and dock manager are hidden. monitorUserControl
                // is shown instead. Detaching btnShowNav_Click keeps the nav column from being
                // widened back to 67.
                layoutRoot.ColumnDefinitions[0].Width = new GridLength(0);
                layoutRoot.RowDefinitions[1].Height = new GridLength(0);
                btnShowNav.Visibility = System.Windows.Visibility.Collapsed;
                mainMenu.Visibility = System.Windows.Visibility.Collapsed;
                btnShowNav.Click -= btnShowNav_Click;
                imgLogo.Visibility = System.Windows.Visibility.Collapsed;
                dockManager.Visibility = System.Windows.Visibility.Collapsed;
                dockManager.Width = 0;
                dockManager.Height = 0;
                monitorUserControl.Visibility = System.Windows.Visibility.Visible;
                var lbltitle = new Label();
                lbltitle.SetValue(Grid.RowProperty, 0);
                lbltitle.SetValue(Grid.ColumnProperty, 1);
                lbltitle.HorizontalAlignment = HorizontalAlignment.Left;
                lbltitle.VerticalAlignment = VerticalAlignment.Center;
                var entitys = Selrevan.Client.Framework.PluginRegisterDiscover.GetMonitorVersionPlugins();
                // The title text is the title of the first monitor-version plugin whose IsSIDWIN
                // is true.
                lbltitle.Content = entitys.Find(x => x.IsSIDWIN).PluginTitle;
                layoutRoot.Children.Add(lbltitle);
            }
            #endregion
        }
        #region timer执行方法
        private void licTimer_Tick(object e, EventArgs handler)
        {
            // Any status other than Succeed ends the session; the work is marshalled to the UI
            // thread because it touches windows.
            if (PCInfo.CreateInstance().CheckLicense() != LicenseStatus.Succeed)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    #region 退出系统

                    // Before the About dialog appears, an open window whose ToString matches the
                    // authentication form's full type name is activated. The loop stops at the
                    // first match.
                    foreach (Window wnd in Application.Current.Windows)
                    {
                        if (wnd as Window != null && wnd.ToString().Equals("Selrevan.Client.Plugins.UserAuthentication.AuthenForm"))
                        {
                            wnd.Activate();
                            break;
                        }
                    }


                    Selrevan.Client.Common.Forms.SelrevanAboutForm SelrevanAboutForm = new Selrevan.Client.Common.Forms.SelrevanAboutForm(this.container);
                    // ShowDialog blocks until the About form is closed; only then is Shutdown
                    // requested.
                    SelrevanAboutForm.ShowDialog();
                    Application.Current.Shutdown();
                    this.ResertSystem();
                    #endregion
                }),
                             new object[] { });
            }
        }




        /// <summary>
        /// Clicking the logo opens the main menu popup.
        /// </summary>
        private void imgLogo_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mainMenu.IsOpen = true;
        }
        #endregion

        /// <summary>
        /// Runs after layout, so the visual tree exists for HideDropDownButton, and the window
        /// handle exists for the chrome.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            //because add & remove a padding to window layoutRoot when
            //mainwindow maximize and restore,here must remove the padding
            //in this form.otherwise,maybe the taskbar will shelter the mainwindow.
            #region WindowChrome

            WindowChrome chrome = new WindowChrome();

            // The top 31 pixels act as the caption drag area; the system menu is turned off.
            chrome.CornerRadius = new CornerRadius(0);
            chrome.CaptionHeight = 31;
            chrome.GlassFrameThickness = new System.Windows.Thickness(1d);
            chrome.ResizeBorderThickness = new Thickness(1);
            chrome.ShowSystemMenu = false;
            WindowChrome.SetWindowChrome(this, chrome);

            #endregion

            // OnStateChanged is called directly because setting WindowState raises no change when
            // the window is already maximized. This way the margin is applied in either case.
            this.WindowState = WindowState.Maximized;
            this.OnStateChanged(null);

            this.HideDropDownButton(dockManager);

            InitMenuService();
            // A missing IsHttpListener key skips the listener; a value bool.Parse cannot read,
            // such as "yes", throws a FormatException here.
            if (ConfigurationManager.AppSettings["IsHttpListener"] != null && bool.Parse(ConfigurationManager.AppSettings["IsHttpListener"]))
            {
                StartListener();
            }
        }
        /// <summary>
        /// 遍历可视树进行相关控件隐藏操作
        /// </summary>
        /// <param name="doo"></param>
        void HideDropDownButton(DependencyObject doo)
        {
            int count = System.Windows.Media.VisualTreeHelper.GetChildrenCount(doo);
            for (int i = 0; i < count; i++)
            {
                var childitem = System.Windows.Media.VisualTreeHelper.GetChild(doo, i);
                Xceed.Wpf.AvalonDock.Controls.DropDownButton dropDown = childitem as Xceed.Wpf.AvalonDock.Controls.DropDownButton;
                if (dropDown != null)
                {
                    dropDown.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    HideDropDownButton(System.Windows.Media.VisualTreeHelper.GetChild(doo, i));
                }
            }
        }
        /// <summary>
        /// 初始化主程序界面
        /// </summary>
        private void InitMainForm()
        {
            if (ShowJustTipMsg != null)
                ShowJustTipMsg(Utils.Localize("message.mainwindow.init.basicdata"));

            this.txtLoginUserName.Dispatcher.Invoke((Action)delegate
            {
                // Example: Ucode 001, Name Admin and StaName S1 give ":001[Admin]     " followed
                // by the localized station label, ":S1".
                this.txtLoginUserName.Text = string.Format(":{0}[{1}]     {2}:{3}",
                                                           this.UserCredentials.Ucode,
                                                           this.UserCredentials.Name,
                                                           Utils.Localize("ui.Plat.statubar.head.logininfo.loginstation"),
                                                           this.UserCredentials.StaName);
            });

            // One try covers the whole filter setup, so a failure in any step logs the error and
            // skips the remaining steps.
            try
            {
                InitApplicationService();
                // Loads userEventfilterLocalConfigEntity, whose eventlevel, eventtype and
                // localmachines are read by the combo box setup below.
                GetUserEventfilterLocalConfig();
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //监控告警消息查询条件加载
                    StatusCode.DisplayMemberPath = "Key";
                    StatusCode.SelectedValuePath = "Value";
                    StatusCode.ItemsSource = GetStatCodes();
                    // The initial value (-1, all status codes) is set before SelectionChanged is
                    // subscribed, so this assignment does not run StatusCode_SelectionChanged. The
                    // two combo boxes below follow the same order.
                    StatusCode.SelectedValue = -1;
                    StatusCode.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(StatusCode_SelectionChanged);

                    cbxEventLevel.DisplayMemberPath = "Key";
                    cbxEventLevel.SelectedValuePath = "Value";
                    cbxEventLevel.ItemsSource = GetEventLevels();
                    cbxEventLevel.SelectedValue = userEventfilterLocalConfigEntity.eventlevel; //允许为负数，负数代表全部
                    cbxEventLevel.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cbxEventLevel_SelectionChanged);


                    cbxEventType.DisplayMemberPath = "Key";
                    cbxEventType.SelectedValuePath = "Value";
                    cbxEventType.ItemsSource = GetEventTypeNo();
                    cbxEventType.SelectedValue = userEventfilterLocalConfigEntity.eventtype;
                    cbxEventType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(cbxEventType_SelectionChanged);
                    // The saved machine list replaces the field. A null or empty list counts as no
                    // device filter and gets NormalButtonStyle; any entries switch the button to
                    // the filtered text and DeleteButtonStyle.
                    machines = userEventfilterLocalConfigEntity.localmachines;

                    //当前选中的告警过滤设备
                    if (machines != null && machines.Count > 0)
                    {
                        macFilterBtn.Content = Utils.Localize("message.mainwindow.event.devicefiltered");

                        macFilterBtn.SetResourceReference(Control.StyleProperty, "DeleteButtonStyle");
                    }
                    else
                    {
                        macFilterBtn.Content = Utils.Localize("message.mainwindow.event.filterdevice");

                        macFilterBtn.SetResourceReference(Control.StyleProperty, "NormalButtonStyle");
                    }
                }));

            }
            catch (Exception ex)
            {
                WinLog.WriteError(string.Format("初始化事件过滤条件控件错误，错误消息--{0}，错误堆栈--{1}", ex.Message, ex.StackTrace));
            }
        }
        #endregion

        #region 远程升级
        /// <summary>
        /// Maps an FTP return code to a reason and always writes one error line. Codes 1 to 4 have
        /// their own texts, and any other value, including 0, logs the unknown-error text. For
        /// example, retvalue 3 logs operMsg followed by the download-timeout reason.
        /// </summary>
        private void WriteFTPErrorLog(int retvalue, string operMsg)
        {
            string msg = string.Empty;
            switch (retvalue)
            {
                case 1:
                    msg = "接口错误";
                    break;
                case 2:
                    msg = "文件读取失败";
                    break;
                case 3:
                    msg = "下载文件超时";
                    break;
                case 4:
                    msg = "文件下载失败";
                    break;
                default:
                    msg = "未知错误";
                    break;
            }
            WinLog.WriteError(string.Format("{0}失败！原因：{1}", operMsg, msg));
        }
        #endregion

        #region 退出系统、缩小、关闭
        /// <summary>
        /// Only an OK in the confirmation box exits. CCTV is cleaned up first, then the shutdown
        /// mode is recorded, then Shutdown is called.
        /// </summary>
        private void SystemClose_Click(object sender, RoutedEventArgs e)
        {
            if (Common.SelrevanMessageBox.Show(null, Utils.Localize("message.mainwindow.exitSystem"), Utils.Localize("message.mainwindow.exitSystemCue"), MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                closeCCTV();
                shutdownMode = AppShutdownMode.ClickExitButton;
                Application.Current.Shutdown();
            }
        }

        /// <summary>
        /// The IsOpenPlayBack key must be present, because ToString is called on its value. A value
        /// of "1" first sends PlayBack OFF through InfoService.
        /// </summary>
        private void closeCCTV()
        {
            /*
             * 1.关闭回放窗口
             */
            if (System.Configuration.ConfigurationManager.AppSettings["IsOpenPlayBack"].ToString() == "1")
            {
                InfoService("PlayBack", "OFF");
            }

            // The service is cast with as, so Cleanup_CCTV receives null when the container has no
            // ICCTVPlaySetting.
            ICCTVPlaySetting cctvSetting = this.container.GetService(typeof(ICCTVPlaySetting)) as ICCTVPlaySetting;
            globalDataService.Cleanup_CCTV(cctvSetting);

        }

        /// <summary>
        /// Toggles between Normal and Maximized. In the Minimized state neither branch matches, so
        /// the button does nothing.
        /// </summary>
        private void SystemShrink_Click(object sender, RoutedEventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Normal)
            {
                this.WindowState = System.Windows.WindowState.Maximized;
                return;
            }

            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                this.WindowState = System.Windows.WindowState.Normal;
                return;

            }
        }

        private void SystemMin_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// The layoutRoot margin is 7 when maximized with desktop composition on, 4 when maximized
        /// without it, and 0 in any other state.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                if (DwmIsCompositionEnabled())
                {
                    this.layoutRoot.Margin = new Thickness(7);
                }
                else
                {
                    this.layoutRoot.Margin = new Thickness(4);
                }
            }
            else
            {
                this.layoutRoot.Margin = new Thickness(0);
            }

            base.OnStateChanged(e);
        }

        /// <summary>
        /// Only the MapsManage plugin can veto closing. CompareMD5 is called on it first, and then
        /// the MapsManagPluginChange setting is read, with a missing key treated as "0". With "1"
        /// the user is asked, and answering No cancels the close. Every other document closes.
        /// </summary>
        private void dockManager_DocumentClosing(object sender, Xceed.Wpf.AvalonDock.DocumentClosingEventArgs e)
        {
            var document = e.Document;

            if (document == null)
                return;

            IPlugin plg = document.Content as IPlugin;
            Window owner = null;

            if (plg != null)
                owner = (container.GetService(typeof(IMainContentAreaService)) as IMainContentAreaService).GetOwner(plg.Name);


            //检查地图是否修改过数据
            // 开关是修改配置项
            if (plg != null && plg.Name != null && plg.Name.Equals("MapsManage"))
            {
                #region 修改地图s
                (pluginManager.GetPluginInstance("MapsManage") as IApplicationProvider).Application.CallService("CompareMD5", new object[0], null);
                string key = ConfigurationManager.AppSettings["MapsManagPluginChange"] == null ? "0" : ConfigurationManager.AppSettings["MapsManagPluginChange"].ToString();
                if (key.Equals("1"))
                {
                    if (Common.SelrevanMessageBox.Show(owner, Utils.Localize("message.map.suremd5value"), document.Title, MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        e.Cancel = false;
                        return;
                    }
                }
                else
                {
                    e.Cancel = false;
                    return;
                }
                #endregion
            }
            else
            {
                e.Cancel = false;
                return;
            }
        }

        /// <summary>
        /// After a plugin document closes, a plugin marked DefaultStartup is only hidden, so it
        /// stays loaded and can be shown again. Any other plugin is unloaded, and a collection is
        /// then forced. GetPlugin must find the plugin's registration.
        /// </summary>
        private void dockManager_DocumentClosed(object sender, Xceed.Wpf.AvalonDock.DocumentClosedEventArgs e)
        {
            var document = e.Document;

            if (document == null)
                return;

            IPlugin plg = document.Content as IPlugin;

            if (plg != null)
            {
                if (PluginRegisterDiscover.GetPlugin(plg.Name).DefaultStartup)
                    pluginManager.UnShowPlugin(plg.Name);
                else
                    pluginManager.UnLoadPlugin(plg.Name);
                GC.Collect();
            }
        }

        /// <summary>
        /// Widens the navigation column to 67 and hides the button that did it.
        /// </summary>
        private void btnShowNav_Click(object sender, RoutedEventArgs e)
        {
            this.layoutRoot.ColumnDefinitions[0].Width = new GridLength(67);
            this.btnShowNav.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion

        #region 用户认证插件

        /// <summary>
        /// 此功能要基于认证插件的异步回发
        /// </summary>
        private void UserAuthentication()
        {
            bool isload = false;
            //认证插件已经存在
            if (pluginManager.IsContainsLoadedPlugin(USER_AUTHENTICATION_PLUGIN_NAME))
            {
                isload = pluginManager.LoadPlugin(USER_AUTHENTICATION_PLUGIN_NAME);
            }
            else//认证插件不存在
            {
                PluginEntity plugin = PluginRegisterDiscover.GetPlugin(USER_AUTHENTICATION_PLUGIN_NAME);
                if (plugin == null)
                {
                    Common.SelrevanMessageBox.Show(this, string.Format(Utils.Localize("message.mainwindow.notLoadUserAuthPlugin"), USER_AUTHENTICATION_PLUGIN_NAME));
                    Application.Current.Shutdown();
                }
                //认证插件未初始加载默认主界面的时候加载
                else
                {
                    pluginManager.AddPluginSubscription(plugin.PluginName,
                           plugin.PluginClassName,
                            plugin.AssemblyName,
                            plugin.Path,
                            plugin.Description,
                            plugin.Title,
                            DateTime.Now,
                            plugin.DefaultStartup,
                            plugin.IsBackGrounder);
                    isload = pluginManager.LoadPlugin(USER_AUTHENTICATION_PLUGIN_NAME);
                    if (!isload)
                    {
                        Common.SelrevanMessageBox.Show(this, string.Format(Utils.Localize("message.mainwindow.UserAuthPluginLoadFailed"), USER_AUTHENTICATION_PLUGIN_NAME));
                        Application.Current.Shutdown();
                    }
                }
            }
            if (isload)
            {
                ShowAuthenWindow(String.Empty);
            }
        }

        /// <summary>
        /// 显示登录窗口
        /// The login plug-in has registered its IAuthenticationFormService in the container on Load.
        /// Its window is shown modeless, because the login code hides it and shows it again; a
        /// non-empty msg is shown in the window's message line.
        /// </summary>
        private void ShowAuthenWindow(string msg)
        {
            // Only the first call resolves the service and attaches the handlers; later calls
            // reuse them, so tip messages are not forwarded twice.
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

            // The message is applied after Show, so it appears in the window that is now visible;
            // false is passed as the second ShowTipMsg argument.
            authForm.AuthenForm.Show();
            if (!string.IsNullOrEmpty(msg))
            {
                authForm.ShowTipMsg(msg, false);
            }
        }
        #endregion

        #region DetailInfo
        /// <summary>
        /// Copies the center server IP into a new FTP connection builder and into the static
        /// TcpFTP.builder. TcpFTP is initialized again with the new address before the new
        /// builder's connection is saved.
        /// </summary>
        void SyncFTPSrvConnectionConfig(Selrevan.Client.Framework.SelrevanCenterSrvConnectionStringBuilder centerSrvConBuilder)
        {
            var ftpSrvConnectionConfigBuilder = new FTPSrvConnectionStringBuilder();
            ftpSrvConnectionConfigBuilder.CenterServerNetwokConfigEntity.IP = centerSrvConBuilder.CenterServerNetwokConfigEntity.IP;

            TcpFTP.builder.CenterServerNetwokConfigEntity.IP = centerSrvConBuilder.CenterServerNetwokConfigEntity.IP;
            TcpFTP.Init();

            ftpSrvConnectionConfigBuilder.SaveCurrentConnection();


        }
        #endregion

        #region 退出系统相关接口

        /// <summary>
        /// 退出系统
        /// </summary>
        public enum AppShutdownMode
        {
            /// <summary>
            /// Why the application is closing, kept in shutdownMode; Other is the starting value.
            /// </summary>
            OutOfTime,//定时退出
            ClickExitButton,//点击退出按钮退出
            Other,//空
            ClickResertButton//点击重启按钮退出
        }
        #endregion
    }
}
