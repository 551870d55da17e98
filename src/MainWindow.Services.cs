/*
 * Builds and wires the main window's services, then loads caches, navigation and plugins at
 * start-up. InitFoundationService creates each service and registers it in a shared container
 * under its interface type; most later methods fetch services back from that container.
 * InitApplicationService needs that container filled first: it loads the global caches on pool
 * threads, blocks until ThreadFinish signals cachesLoadedEvent, checks cache state, then builds
 * the navigation panel and module menu and loads all plugins through the dispatcher. A privilege
 * bitmask from the function-resource cache gates plugins: bit value 1 shows a plugin and bit value
 * 32 lets it be opened, with the problem-feedback plugin exempted. Reordering plugins saves the
 * new order and rebuilds navigation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Xceed.Wpf.AvalonDock;
using System.Threading;
using Selrevan.Client.InfrastructureEntity;
using Selrevan.Client.Common;
using Selrevan.Client.IFramework;
using Selrevan.Client.Common.Controls;
using Selrevan.Client.Common.Consts;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.Framework;
using Selrevan.Client.Plat.Forms;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using Selrevan.Client.Common.Forms;
using Selrevan.Client.InfrastructureEntity.Protocol.System;
using System.Xml.Linq;

namespace Selrevan.Client.Plat
{
    // 主界面.
    public partial class MainWindow : Window
    {
        #region PRIVATE FUNCTION

        /// <summary>
        /// 初始化藜藜世界(基础服务)
        /// </summary>
        private void InitFoundationService()
        {
            #region 平台服务

            //1.插件管理服务
            this.container = new SelrevanContainer();
            // The container is created first because most of the services below take it in their
            // constructor or are registered into it; its bus events are routed to
            // container_PlatBusEventRised.
            container.PlatBusEventRised += new PlatBusEventHandler(container_PlatBusEventRised);
            this.pluginManager = new PluginManager(container);
            // Each service is registered under its interface type, which is the key later
            // GetService(typeof(...)) calls use to fetch it back.
            this.container.AddService(typeof(IPluginManager), this.pluginManager);

            //2.JSON序列化服务
            jsonSerilizer = new JsonSerializer();
            this.container.AddService(typeof(IJsonSerializerService), this.jsonSerilizer);

            //3.协议处理器工厂            
            msgProcFactoryService = new SelrevanMessageProcessorFactory();
            this.container.AddService(typeof(ISelrevanMessageProcessorFactory), msgProcFactoryService);

            //4.加码服务
            encryptionService = new EncryptionService();
            this.container.AddService(typeof(IEncryptionService), this.encryptionService);

            //5. 压缩解压服务
            compressService = new CompressService();
            this.container.AddService(typeof(ICompressService), this.compressService);

            //6.设备服务
            deviceService = new LocalDeviceService();
            this.container.AddService(typeof(ILocalDeviceService), this.deviceService);

            //7.本地存储服务.
            localStorageService = new LocalStorageService();
            this.container.AddService(typeof(ILocalStorageService), this.localStorageService);

            //8.本地签入签出
            localUpDownService = new DataUpDownService();
            this.container.AddService(typeof(IDataUpDownService), this.localUpDownService);

            //9.读卡服务
            localReadCardService = new ReadCardService();
            this.container.AddService(typeof(IReadCardService), this.localReadCardService);

            #endregion

            #region 缓存类服务

            //3.全局缓存服务.
            globalDataService = new GlobalDataService(container);
            // GlobalDataService gets the container so it can reach the services registered above;
            // it is the source of every cache read in this class.
            this.container.AddService(typeof(IGlobalDataService), this.globalDataService);

            //4.CCTV断流设定服务“大画面监控设定服务”。
            CCTVPlaySetting = new CCTVPlaySetting(container);
            this.container.AddService(typeof(ICCTVPlaySetting), this.CCTVPlaySetting);

            #endregion

            #region 工作台服务

            //1.导航服务
            this.navigationService = new NavigationWrapPanel(this.wpNavigation);
            this.container.AddService(typeof(INavigationService), this.navigationService);
            // Navigation clicks go to navigationService_NavigationEventRised, which checks the
            // privilege bit before opening a plugin.
            navigationService.NavigationEventRised += new NavigationEventHandle(navigationService_NavigationEventRised);

            //2.菜单栏服务
            this.mainMenuService = new MainMenu(this.mainMenu);
            this.container.AddService(typeof(IMainMenuService), this.mainMenuService);

            //3. 主内容服务
            if (CommonConst.SystemBizVersion == 1)
            {
                // When SystemBizVersion is 1, the content area is also given monitorUserControl;
                // for any other value only the dock manager is passed.
                this.mainContentAreaService = new MainContentAreaLayoutDocumentPane(this.dockManager, this.monitorUserControl);
            }
            else
            {
                this.mainContentAreaService = new MainContentAreaLayoutDocumentPane(this.dockManager);
            }
            this.container.AddService(typeof(IMainContentAreaService), this.mainContentAreaService);

            //5.工具栏服务.
            toolbarService = new ToolBarTrayToolBarService(this.pnlAssist);
            this.container.AddService(typeof(IToolBarService), this.toolbarService);

            //6. 系统状态栏服务
            this.statusBarService = new StatusBarService(container, this.dgOperate, this.dgEvent);
            this.container.AddService(typeof(IStatusBarService), this.statusBarService);
            // The status bar service raises these events to collapse or restore the information
            // area through StatusBarHide and StatusBarShow.
            statusBarService.HideStatusBarEvent += new HideStatusBarEventHandler(StatusBarHide);
            statusBarService.ShowStatusBarEvent += new ShowStatusBarEventHandler(StatusBarShow);
            //7.本地自动联动处理服务
            localLinkPolicyService = new LocalLinkPolicyService(container);
            this.container.AddService(typeof(ILocalLinkPolicyService), localLinkPolicyService);

            #endregion

            #region 网路通信服务

            this.tcpNetworkService = new TcpNetwork();
            this.container.AddService(typeof(INetworkService), this.tcpNetworkService);
            // Incoming network traffic and connection loss are delivered through these three
            // events.
            this.tcpNetworkService.CommunicationReceivedEvent += new CommunicationReceivedEventHandler(tcpNetworkService_CommunicationReceivedEvent);
            tcpNetworkService.CommunicationReceivedObjectEvent += new CommunicationReceivedObjectEventHandler(tcpNetworkService_CommunicationReceivedObjectEvent);
            tcpNetworkService.ConnectionDisabledEvent += new ConnectionDisabledHandler(tcpNetworkService_ConnectionDisabledEvent);
            #endregion
        }

        /// <summary>
        /// 隐藏信息区
        /// </summary>
        private void StatusBarHide()
        {
            // Hiding the information area lets dockManager span three grid rows, taking the space
            // left by the collapsed splitter, hide button and log tab.
            Grid.SetRowSpan(dockManager, 3);

            splitter.Visibility = System.Windows.Visibility.Collapsed;

            btnHideInfoBar.Visibility = System.Windows.Visibility.Collapsed;
            tabLog.Visibility = System.Windows.Visibility.Collapsed;

        }

        /// <summary>
        /// 显示信息区
        /// </summary>
        private void StatusBarShow()
        {
            // StatusBarShow reverses StatusBarHide: dockManager goes back to one row and the
            // splitter, hide button and log tab become visible again.
            Grid.SetRowSpan(dockManager, 1);

            splitter.Visibility = System.Windows.Visibility.Visible;
            btnHideInfoBar.Visibility = System.Windows.Visibility.Visible;
            tabLog.Visibility = System.Windows.Visibility.Visible;
        }

        private void tcpNetworkService_CommunicationReceivedObjectEvent(ProtocolBase eventObjectInfo)
        {

        }

        private void tcpNetworkService_CommunicationReceivedEvent(string responseData)
        {
        }

        /// <summary>
        /// 初始化让时间(应用服务)
        /// </summary>
        private void InitApplicationService()
        {
            #region 加载提示    (标题栏)
            // ShowJustTipMsg is an optional progress callback, so each progress message is sent
            // only when a handler is attached.
            if (ShowJustTipMsg != null)
            {
                ShowJustTipMsg(Utils.Localize("message.mainwindow.init.globaldata"));
            }
            #endregion
            
            // Sets the thread pool's minimum worker and I/O completion thread counts to one; above
            // that minimum the pool adds threads on its own schedule, so the queued cache loads
            // need not all start at once.
            ThreadPool.SetMinThreads(1, 1);
            
            //1.全局缓存服务
            InitGlobalDataService(true);

            // When GetCacheState reports the caches incomplete, start-up stops here, so
            // navigation, plugins and the refresh timers are never set up.
            if (!CheckCacheState())
            {
                ShowJustTipMsg(Utils.Localize("message.mainwindow.init.getcachefaile"));
                return;
            }

            #region 加载提示  (标题栏)
            if (ShowJustTipMsg != null)
            {
                ShowJustTipMsg(Utils.Localize("message.mainwindow.init.navigation"));
            }
            #endregion

            //2.导航服务
            InitNavigationService();

            #region 加载提示 (标题栏)
            if (ShowJustTipMsg != null)
            {
                ShowJustTipMsg(Utils.Localize("message.mainwindow.init.contentarea"));
            }

            #endregion

            //3.主内容服务
            InitMainContentAreaService();

            #region 事件区和告警区自动刷新
            // A refresh interval of zero or less leaves its timer stopped; the alarm interval
            // controls both AlarmTimer and UpdateTimer.
            if(eventRowRefreshInterval > 0)
            {                
                EventTimer.Start();
            }            

            if (alarmRowRefreshInterval > 0)
            {
                AlarmTimer.Start();

                UpdateTimer.Start();
            }
            
            #endregion           
            
        }

        private void InitLocalLinkPolicyService()
        {
            // Passes straight through to the local link policy service to download the local
            // linkage policy.
            localLinkPolicyService.DownLocalPolicy();
        }

        /// <summary>
        /// 导航处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e">用于权限处理通过后的跳转</param>
        private void navigationService_NavigationEventRised(object sender, NavigateEventArgs e)
        {
            // The plugin's rescode entry is looked up in the FUNCTION_RESOURCE cache; a plugin
            // with no matching entry leaves resourceInfo null and gets the warning below.
            PluginEntity pe = e.pluginEntity as PluginEntity;
            GetFuncResourceRespInfo infoPrivList = (globalDataService.GetGlobalData(GlobalDataEnum.FUNCTION_RESOURCE) as GetFuncResourceRespInfo);
            GetFuncResourceRespInfo.GetFuncResourceRespBody resourceInfo = infoPrivList.body.Find(r => r.rescode == pe.PrivResCode);

            // The problem-feedback plugin is given a synthetic entry with priv 32, so it can
            // always be opened whatever the cache holds.
            if (pe.PluginName == this.PROBLEMFEEDBACK_PLUGIN_NAME)
            {
                resourceInfo = new GetFuncResourceRespInfo.GetFuncResourceRespBody();
                resourceInfo.priv = 32;
            }

            // Only bit value 32 grants entry: priv 33 gives 33 & 32 = 32 and navigates, while priv
            // 1 gives 0 and shows the localized access warning with the plugin title.
            if (resourceInfo != null && (resourceInfo.priv & 32) == 32)
            {
                pluginManager.NavToPlugin(pe.PluginName);
            }
            else
            {
                MessageBox.Show(string.Format(Utils.Localize("message.mainwindow.module.accesspriv.errortips"), pe.Title), Utils.Localize("message.common.errorprompt"), MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }
        #endregion

        #region Treading funs
        /// <summary>
        /// Set by the start-up cache loads (ThreadFinish) to release InitGlobalDataService.
        /// </summary>
        private AutoResetEvent cachesLoadedEvent = new AutoResetEvent(false);

        /// <summary>
        /// Fills the global caches in one of two ways: with bFlush false it loads each cache one
        /// after another on the calling thread; with bFlush true it opens the network, refreshes
        /// caches on pool threads and waits for them.
        /// </summary>
        private void InitGlobalDataService(bool bFlush = false)
        {
            IGlobalDataService globalDataService = this.container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
            // Convert.ToInt32 turns a missing VersionType setting (null) into 0; the value selects
            // which device-group data is loaded.
            int VersionType = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["VersionType"]);
            // The synchronous path loads the caches in a fixed order through GetGlobalData, ending
            // with the event-link and custom-event data.
            if (!bFlush)
            {
                //1.加载字典项
                globalDataService.GetGlobalData(GlobalDataEnum.DIC_ITEM);

                //2.加载资讯服务库
                globalDataService.GetGlobalData(GlobalDataEnum.INFO_SERVICE);

                //3.加载预处理缓存
                globalDataService.GetGlobalData(GlobalDataEnum.NORMAL_CACHE);

                //4.加载本地缓存
                globalDataService.GetGlobalData(GlobalDataEnum.LOCAL_CACHE);

                //5.加载权限缓存
                globalDataService.GetGlobalData(GlobalDataEnum.ALC_CACHE);

                //6.加载忽略URL集合缓存
                globalDataService.GetGlobalData(GlobalDataEnum.IGNORE_URL);

                globalDataService.GetGlobalData(GlobalDataEnum.SYSTEM_PARAM);

                //7.加载功能资源点列表
                globalDataService.GetGlobalData(GlobalDataEnum.FUNCTION_RESOURCE);

                //8.加载设备组数据
                globalDataService.GetGlobalDataGroup(GlobalDataEnum.DEVICEGROUP_DATA, VersionType);

                //9.加载事件联动节点缓存预处理
                globalDataService.GetGlobalDataEventLinkNode();

                //10.加载事件联动缓存预处理
                globalDataService.GetGlobalDataEventLink();                

                //11.加载自定义联动操作
                globalDataService.GetGlobalCustomEventList();
            }
            else
            {
                #region 更改为线程初始化缓存
                // Each name added here becomes one pool work item; InitCache switches on the name
                // to decide what that thread loads.
                cacheList.Add("InfoService");
                cacheList.Add("NormalCache");
                cacheList.Add("LocalCache");
                cacheList.Add("EventLinkNode");
                cacheList.Add("EventLink");
                cacheList.Add("CustomEventList");
                // cachenum counts finished loads for ThreadFinish and is reset before any work
                // item is queued, so a count left from an earlier run cannot release the wait
                // early.
                cachenum = 0;
                //建立连接
                globalDataService.InitNetWork();
                foreach (string item in cacheList)
                {
                    ThreadPool.QueueUserWorkItem(InitCache, item);
                }
                //循环检验是否加载完全部线程
                cachesLoadedEvent.WaitOne();
                #endregion
            }
        }

        /// <summary>
        /// 该方法用于控制最后一个线程执行完毕所有缓存才返回
        /// </summary>
        private void ThreadFinish()
        {
            // Interlocked.Increment lets the pool threads bump the shared counter without losing
            // updates, and each caller gets its own result to compare.
            int finished = Interlocked.Increment(ref cachenum);
            //减去4个倒数第四个线程才执行finish.
            if (finished == cacheList.Count - 4)
            {
                cachesLoadedEvent.Set();//控制所有线程执行后再初始化视图层
            }
        }
        /// <summary>
        /// 最多写4个线程同时
        /// </summary>
        /// <param name="cacheName"></param>
        private void InitCache(object cacheName)
        {
            // Runs on a pool thread with the cache name passed as the work-item state; names with
            // no case fall through to default and do nothing.
            IGlobalDataService globalDataService = this.container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
            switch (cacheName.ToString())
            {
                #region InitCache
                // This thread refreshes the dictionary, info-service, normal, local, privilege,
                // ignore-URL, system-parameter, function-resource and device-group caches one
                // after another, then the machine list, and only then counts itself finished.
                case "NormalCache":

                    //预处理缓存线程
                    #region

                    //1.加载字典项
                    globalDataService.RefreshGlobalData(GlobalDataEnum.DIC_ITEM);
                    //2.加载资讯服务库
                    globalDataService.RefreshGlobalData(GlobalDataEnum.INFO_SERVICE);
                    //3.加载预处理缓存
                    globalDataService.RefreshGlobalData(GlobalDataEnum.NORMAL_CACHE);
                    //4.加载本地缓存
                    globalDataService.RefreshGlobalData(GlobalDataEnum.LOCAL_CACHE);
                    //5.加载权限缓存
                    globalDataService.RefreshGlobalData(GlobalDataEnum.ALC_CACHE);
                    //6.加载忽略URL集合缓存
                    globalDataService.RefreshGlobalData(GlobalDataEnum.IGNORE_URL);
                    globalDataService.RefreshGlobalData(GlobalDataEnum.SYSTEM_PARAM);
                    //7.加载功能资源点列表
                    globalDataService.RefreshGlobalData(GlobalDataEnum.FUNCTION_RESOURCE);
                    //8.加载设备组数据
                    int VersionType = Convert.ToInt32(System.Configuration.ConfigurationManager.AppSettings["VersionType"]);
                    // VersionType is read again here from AppSettings; a missing setting again
                    // gives 0.
                    globalDataService.RefreshGlobalDataGroup(GlobalDataEnum.DEVICEGROUP_DATA, VersionType);
                    #endregion

                    //其他缓存
                    #region
                    globalDataService.RefreshGlobalDataMachineList();
                    #endregion

                    // Counted only after every refresh above has returned, so releasing the
                    // start-up wait means this thread's caches are loaded.
                    ThreadFinish();//用于同步

                    break;
                case "LocalCache":

                    //本地缓存线程部分
                    #region
                    globalDataService.InitEventBlockList();
                    // The local-cache thread loads the event block list and the two access-fail
                    // records before counting itself finished.
                    globalDataService.InitDownAccessFailRecord();
                    globalDataService.InitCancelAccessFailRecord();
                    #endregion
                    // The second of the two counted threads; whichever of NormalCache and
                    // LocalCache finishes last brings the count to the target.
                    ThreadFinish();//用于同步
                    break;

                case "CustomEventList":

                    //事件联动
                    #region                   
                    //11.加载自定义联动操作
                    globalDataService.initCustomEventList();
                    #endregion
                    // The three event-linkage cases break without calling ThreadFinish, so
                    // start-up does not wait for them to finish.
                    break;

                case "EventLinkNode":

                    //事件联动
                    #region                    
                    //4.加载事件联动节点缓存预处理
                    globalDataService.RefreshGlobalDataEventLinkNode();
                    #endregion
                    break;

                case "EventLink":

                    //事件联动
                    #region                    
                    //5.加载事件联动缓存预处理
                    globalDataService.RefreshGlobalDataEventLink();
                    #endregion
                    break;

                case "InfoService":

                    //信息区开关缓存
                    #region
                    //10.加载信息区开关缓存数据
                    if (System.Configuration.ConfigurationManager.AppSettings["IsOpenPlayBack"].ToString() == "1")
                    {
                        // The playback switch in the information area is turned on only when the
                        // IsOpenPlayBack setting equals "1".
                        InfoService("PlayBack", "ON");
                    }
                    #endregion

                    break;

                default: break;
                #endregion
            }
        }

        /// <summary>
        /// 检查缓存是否加载完成
        /// </summary>
        /// <returns></returns>
        private bool CheckCacheState()
        {
            IGlobalDataService globalDataService = this.container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;

            // Returns whatever GetCacheState reports; InitApplicationService ends start-up early
            // when it is false.
            return globalDataService.GetCacheState();
        }

        #endregion

        /// <summary>
        /// 初始化导航
        /// 主界面左上方的各个功能按钮
        /// </summary>
        private void InitNavigationService()
        {
            //导航服务加载类型.
            //1. 加载本地插件服务
            //2. 加载网络服务获得插件列表.

            IList<PluginEntity> pluginEntityList;

            // aclInfo supplies the privilege entry for each plugin when the navigation buttons and
            // menu items are built below.
            IGlobalDataService globalDataService = this.container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
            GetFuncResourceRespInfo aclInfo = globalDataService.GetGlobalData(GlobalDataEnum.FUNCTION_RESOURCE) as GetFuncResourceRespInfo;

            // isPlugAutoLoad chooses between discovering plugins from the install path and reading
            // the plugin list registered there.
            if (PluginRegisterFilePathManager.isPlugAutoLoad)
            {
                //1.本地特定目录加载
                pluginEntityList = PluginRegisterDiscover.GetPluginListFromPath(PluginRegisterFilePathManager.assemblyInstallConfigPath);
            }
            else
            {
                //2.本地插件列表所有插件加载
                pluginEntityList = PluginRegisterDiscover.GetPluginList(PluginRegisterFilePathManager.assemblyInstallConfigPath);
            }

            //从本地配置xml文件中加载插件名和顺序
            GetPluginOrder();

            #region 根据本地插件的顺序排列插件的顺序

            // Saved order entries have the form name|seq; for example "Alarm|3" sets Seq to 3 on
            // every plugin named Alarm, and plugins not named keep their current Seq.
            orderlist = pluginEntityList.ToList();
            if (PluginOrder != null && PluginOrder.Count > 0)
            {
                for (int i = 0; i < PluginOrder.Count; i++)
                {
                    //插件名字以及排的顺序，用|隔开
                    string[] item = PluginOrder[i].Split('|');
                    // Entries that do not split into exactly two parts are skipped; a non-numeric
                    // second part makes Convert.ToInt32 throw.
                    if (item.Length == 2)
                    {
                        for (int j = 0; j < orderlist.Count; j++)
                        {
                            if (orderlist[j].PluginName == item[0])
                            {
                                orderlist[j].Seq = Convert.ToInt32(item[1]);
                            }
                        }
                    }
                }
                // Sorts ascending by Seq; the list is sorted only when a saved order exists,
                // otherwise the discovery order is kept.
                orderlist.Sort((PluginEntity x, PluginEntity y) => { return x.Seq - y.Seq; });
            }
            pluginEntityList = orderlist;

            #endregion

            // Names of unlicensed plugins are collected first and removed in a second pass, so the
            // list is not changed while it is being enumerated.
            List<string> removelist = new List<string>();

            foreach (PluginEntity plugin in pluginEntityList)
            {
                if (!License.modules.Contains(plugin.PluginName))
                {
                    removelist.Add(plugin.PluginName);
                }
            }

            List<PluginEntity> tmpPluginEntityList = pluginEntityList.ToList();
            foreach (string pn in removelist)
            {
                PluginEntity delPlugin = tmpPluginEntityList.Find(p => p.PluginName == pn);
                // The problem-feedback plugin is never removed, even when License.modules does not
                // contain it.
                if (delPlugin != null && delPlugin.PluginName != this.PROBLEMFEEDBACK_PLUGIN_NAME)
                {
                    pluginEntityList.Remove(delPlugin);
                }
            }
            
            //PluginEntityList的初始化稍微慢些，因此放在这里初始化
            orderlist = pluginEntityList.ToList();
            // Controls and menus are built inside Dispatcher.Invoke, which runs the block on the
            // window's thread and returns once it finishes.
            this.Dispatcher.Invoke(
                    (Action)(() =>
                    {
                        IMainMenuService mms = this.container.GetService(typeof(IMainMenuService)) as IMainMenuService;

                        // Each Get check means a menu item is created only when none is found for
                        // that name, so running this method again does not add duplicate menus.
                        if (mms.Get("imModuleNav") == null)
                        {
                            MenuItem item = new MenuItem
                            {
                                Name = "imModuleNav",
                                Header = Utils.Localize("ui.Plat.menu.moduleNav")
                            };

                            mms.Add(item);
                        }

                        List<PluginGroupEntity> tmpPluginGroupEntityList = PluginRegisterDiscover.GetPluginGroupList().ToList();
                        MenuItem parentMenu = null;
                        MenuItem submenuItem = null;
                        foreach (PluginGroupEntity pg in tmpPluginGroupEntityList)
                        {
                            if (mms.Get(pg.Name) == null)
                            {
                                parentMenu = new MenuItem
                                {
                                    Name = pg.Name,
                                    Header = pg.Value
                                };

                                mms.Add("imModuleNav", parentMenu);
                            }
                        }

                        // OrderBy is a stable sort, so plugins with equal Seq keep their earlier
                        // relative order.
                        pluginEntityList = pluginEntityList.OrderBy(pl => pl.Seq).ToList();

                        //清除所有导航
                        navigationService.RemoveALL();

                        foreach (PluginEntity p in pluginEntityList)
                        {
                            //插件权限处理
                            GetFuncResourceRespInfo.GetFuncResourceRespBody resourceInfo = aclInfo.body.Find(r => r.rescode == p.PrivResCode);

                            // The problem-feedback plugin gets priv 1, enough to be shown; its
                            // menu click is let through by name in imModule_Click rather than by
                            // bit 32.
                            if (p.PluginName == this.PROBLEMFEEDBACK_PLUGIN_NAME)
                            {
                                resourceInfo = new GetFuncResourceRespInfo.GetFuncResourceRespBody();
                                resourceInfo.priv = 1;
                            }

                            // A plugin is shown only when its entry has bit value 1 and it is not
                            // a background plugin; for example priv 32 alone gives 32 & 1 = 0 and
                            // hides it.
                            if (resourceInfo != null &&
                                (resourceInfo.priv & 1) == 1 &&
                                !p.IsBackGrounder)
                            {
                                navigationService.Add(p, Selrevan.Client.Plat.Properties.Settings.Default.CurrentTheme);                                                               
                                //导航菜单处理
                                submenuItem = new MenuItem
                                {
                                    Name = p.PluginName,
                                    Header = p.Title
                                };

                                // The privilege entry is stored in Tag so imModule_Click can check
                                // bit 32 later without another lookup.
                                submenuItem.Tag = resourceInfo;

                                // When an item already exists for this plugin name, the new one is
                                // discarded and the existing item keeps its earlier Tag and Click
                                // handler.
                                if (mms.Get(submenuItem.Name) == null)
                                {
                                    submenuItem.Click += new RoutedEventHandler(imModule_Click);

                                    // A plugin goes under its group's menu when the group is
                                    // found, and directly under the module menu when not.
                                    PluginGroupEntity pg = tmpPluginGroupEntityList.Find(mg => mg.Name == p.Group);
                                    if (pg != null)
                                    {
                                        mms.Add(pg.Name, submenuItem);
                                    }
                                    else
                                    {
                                        mms.Add("imModuleNav", submenuItem);
                                    }
                                }
                            }
                        }

                        orderlist.RemoveAll(x => x.IsBackGrounder == true);//去掉后台插件

                        //若都不能进入则设置程序模块菜单项不可见
                        foreach (object obj in (mms.Get("imModuleNav") as MenuItem).Items)
                        {
                            MenuItem mitem = obj as MenuItem;
                            // Plugin items always carry a Tag, so the items collapsed here are
                            // entries with no Tag and no children, such as group menus that
                            // received no permitted plugin.
                            if (mitem != null && !mitem.HasItems && mitem.Tag == null)
                            {
                                mitem.Visibility = System.Windows.Visibility.Collapsed;
                            }
                        }


                        //设置退出位置   
                        for (int i = 0; i < wpNavigation.Children.Count; i++)
                        {
                            // Drag and drop handlers are attached to every SelrevanButton in the
                            // panel. Because the panel is rebuilt on each call, these buttons are
                            // new ones.
                            if (wpNavigation.Children[i] is SelrevanButton)
                            {
                                (wpNavigation.Children[i] as SelrevanButton).PreviewMouseMove += new MouseEventHandler(wpNavigation_PreviewMouseMove);
                                (wpNavigation.Children[i] as SelrevanButton).Drop += new DragEventHandler(wpNavigation_Drop);
                            }
                        }
                    }
                ));
        }

        /// <summary>
        /// Handles a module-menu click: the menu item's Name is the plugin name, and its Tag holds
        /// the privilege entry stored when navigation was built.
        /// </summary>
        private void imModule_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;
            if (menuItem != null)
            {
                GetFuncResourceRespInfo.GetFuncResourceRespBody resourceInfo = menuItem.Tag as GetFuncResourceRespInfo.GetFuncResourceRespBody;

                // Entry needs bit value 32 in the stored entry, except for the problem-feedback
                // plugin, which is opened by name whatever its Tag holds.
                if (menuItem.Name == this.PROBLEMFEEDBACK_PLUGIN_NAME || (resourceInfo != null && (resourceInfo.priv & 32) == 32))
                {
                    pluginManager.NavToPlugin(menuItem.Name);
                }
                else
                {
                    MessageBox.Show(string.Format(Utils.Localize("message.mainwindow.module.accesspriv.errortips"), menuItem.Header.ToString()), Utils.Localize("message.common.errorprompt"), MessageBoxButton.OK, MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// 主内容区加载插件
        /// </summary>
        private void InitMainContentAreaService()
        {
            // Plugins are loaded on the application dispatcher's thread, and Invoke blocks the
            // caller until LoadAllPlugin returns.
            System.Windows.Application.Current.Dispatcher.Invoke((Action)(() =>
            {
                pluginManager.LoadAllPlugin();
            }));
        }
        /// <summary>
        /// 系统菜单加载
        /// </summary>
        private void InitMenuService()
        {
            // Adds three top-level menu items: plugin ordering, the about dialog and a server
            // version request.
            IMainMenuService mms = this.container.GetService(typeof(IMainMenuService)) as IMainMenuService;


            MenuItem item = new MenuItem();
            item.Name = "imPluginOrder";
            item.Header = Utils.Localize("message.mainwindow.event.pluginorder");
            item.Click += new RoutedEventHandler(imPluginOrder_Click);
            mms.Add(item);

            MenuItem itemViewVer = new MenuItem();
            itemViewVer.Name = "imViewVer";
            itemViewVer.Header = Utils.Localize("ui.system.about");
            itemViewVer.Click += new RoutedEventHandler(imViewVer_Click);
            mms.Add(itemViewVer);

            MenuItem itemSysVer = new MenuItem();
            itemSysVer.Name = "imSysVer";
            itemSysVer.Header = Utils.Localize("ui.system.getSystemVersion");
            // The version item calls GetSysVerReq directly through a lambda rather than a named
            // click handler.
            itemSysVer.Click += (s, args) => GetSysVerReq();
            mms.Add(itemSysVer);
        }

        private void imPluginOrder_Click(object sender, RoutedEventArgs e)
        {
            IGlobalDataService globalDataService = this.container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
            GetFuncResourceRespInfo infoPrivList = globalDataService.GetGlobalData(GlobalDataEnum.FUNCTION_RESOURCE) as GetFuncResourceRespInfo;
            List<PluginEntity> pluginPrivilegeList = new List<PluginEntity>();
            
            // Only plugins whose entries carry bit value 32 are offered in the ordering dialog; a
            // plugin with no entry or without that bit is left out.
            foreach (PluginEntity plugin in this.orderlist)
            {
                GetFuncResourceRespInfo.GetFuncResourceRespBody resourceInfo = infoPrivList.body.Find(r => r.rescode == plugin.PrivResCode);
                if (resourceInfo != null && (resourceInfo.priv & 32) == 32)
                {
                    pluginPrivilegeList.Add(plugin);
                }
            }

            PluginOrderForm p = new PluginOrderForm(pluginPrivilegeList, container);
            // Nothing changes unless the dialog returns true.
            if (p.ShowDialog() == true)
            {
                //重新调整orderlist的顺序
                this.orderlist = p.orderlist;
                //修改局部变量
                PluginOrder = (orderlist.Select(x => x.PluginName + "|" + orderlist.IndexOf(x).ToString())).ToList();
                SavePluginOrder();
                // Rebuilding navigation after saving reapplies the new order through the name|seq
                // parsing in InitNavigationService.
                InitNavigationService();
            }
        }

        private void imViewVer_Click(object sender, RoutedEventArgs e)
        {
            SelrevanAboutForm p = new SelrevanAboutForm(this.container);
            p.ShowDialog();
        }

        private void GetSysVerReq()
        {
            INetworkService ins = this.container.GetService(typeof(INetworkService)) as INetworkService;
            // The request is sent only over an open connection; otherwise a disconnect message is
            // shown.
            if (ins.IsOpen)
            {
                GetSysVersionReqInfo getsysverreqinfo = new GetSysVersionReqInfo();
                getsysverreqinfo.head.desc = Utils.Localize("message.system.getSysVer");
                getsysverreqinfo.body.cond.iscurrentver = 1;
                // A new message processor is created for each request, and
                // ReceivedGetSysVerInfoEvent is attached before BeginSend so the reply is handled
                // there.
                ISelrevanMessageProcessor msgproc = (this.container.GetService(typeof(ISelrevanMessageProcessorFactory)) as ISelrevanMessageProcessorFactory).CreateInstance();
                msgproc.Request = getsysverreqinfo;
                msgproc.ResponseProcessorMessageEvent += ReceivedGetSysVerInfoEvent;
                ins.BeginSend(msgproc);
            }
            else
            {
                SelrevanMessageBox.Show(this, Utils.Localize("message.system.disconnect"), "", MessageBoxButton.OK);
            }
        }
    }
}
