/*
 * Drives the main window's behaviour outside the layout itself, mostly from menu, grid and drag
 * events plus handlers for incoming server and live data. A version-info response is checked,
 * stored in vers and shown in a floating pane. Closing, exit, restart, language and theme choices
 * confirm with the user, save settings and shut the application down in a set order. Event and
 * operation grids switch between full lists and filtered copies: event filter settings live in
 * local storage per user, and the navigation plugin order is kept on the server. The dispatcher
 * handlers prepend new operations, events and alarms to lists capped at fixed row counts.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xml.Linq;
using System.Data;
using System.Globalization;
using System.Threading;
using IFramework = Selrevan.Client.IFramework;
using Selrevan.Client.Common;
using Selrevan.Client.InfrastructureEntity;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.InfrastructureEntity.Protocol.MapIconGroup;
using Selrevan.Client.InfrastructureEntity.Protocol.System;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Themes;
using Selrevan.Client.Common.Log;
using Selrevan.Client.Common.Converters;
using Selrevan.Client.Common.Controls;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.Plat.Entity;


namespace Selrevan.Client.Plat
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// The response is deserialized twice: first as ProtocolBase, only to read the head, and
        /// then as the full GetSysVersionRespInfo. Any exception, including one from a null
        /// serializer, is logged and not rethrown.
        /// </summary>
        private void ReceivedGetSysVerInfoEvent(IFramework.ISelrevanMessageProcessor processor)
        {
            var message = processor.Response;
            try
            {
                var serializer = container.GetService(typeof(IFramework.IJsonSerializerService)) as IFramework.IJsonSerializerService;
                var headPro = serializer.Deserializ<ProtocolBase>(message);
                // Both the function code and a success status must match; any other response is
                // ignored without a message.
                if (headPro.head.fc == GetSysVersionRespInfo.GetIFC() && headPro.head.stat == (int)StatEnum.Success)
                {
                    var objs = serializer.Deserializ<GetSysVersionRespInfo>(message);
                    var data = objs.body.vers;
                    if (data != null)
                    {
                        // vers is replaced with a new collection rather than appended to, so the
                        // pane always shows only the latest reply.
                        vers = new ObservableCollection<GetSysVersionRespInfo.GetSysVersion>(data);
                        // Dispatcher.Invoke runs the pane update synchronously on the window's UI
                        // thread, because OpenVerListWin creates and changes WPF controls.
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            OpenVerListWin();
                        }));
                    }
                }
            }
            catch (Exception err)
            {
                WinLog.WriteError(string.Format("获取系统版本异常，异常消息--{0}，异常堆栈--{1}", err.Message, err.StackTrace));
            }
        }

        /// <summary>
        /// Reuses the content-area pane registered under readerVerListViewWinID when one exists,
        /// giving it the current vers and activating it. Otherwise it creates a SystemVersion pane
        /// with a localized title and floats it at 800 by 500.
        /// </summary>
        private void OpenVerListWin()
        {
            var _service = container.GetService(typeof(IFramework.IMainContentAreaService)) as IFramework.IMainContentAreaService;
            var obj = _service.Get(readerVerListViewWinID);
            if (obj != null)
            {
                // If the registered object is not a SystemVersion, the pane is still activated but
                // gets no new data.
                var win = obj as Forms.SystemVersion;
                if (win != null)
                {
                    win.Vers = vers;
                }
                _service.Active(readerVerListViewWinID);
            }
            else
            {
                var win = new Forms.SystemVersion(vers);
                string title = Utils.Localize("ui.system.getSystemVersion");
                _service.Add(readerVerListViewWinID, title, win);
                _service.Float(readerVerListViewWinID, 800, 500);
            }
        }

        private void InitStatusBarService()
        {
        }

        private void InitToolBarService()
        {
        }

        /// <summary>
        /// The confirmation only appears for closes that the exit or restart menu did not start,
        /// because those paths already asked and set shutdownMode. Cancel keeps the window open
        /// only while UserCredentials is non-null. With no user, the window closes whichever button
        /// is pressed.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (this.shutdownMode != AppShutdownMode.ClickExitButton && this.shutdownMode != AppShutdownMode.ClickResertButton)
            {
                MessageBoxResult result = SelrevanMessageBox.Show(this, Utils.Localize("message.mainwindow.exitSystem"), Utils.Localize("message.mainwindow.exitSystemCue"), MessageBoxButton.OKCancel);
                if (UserCredentials != null && result == MessageBoxResult.Cancel)
                {
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = false;
                }
            }
        }

        /// <summary>
        /// The dispatcher delegates are detached first, so no list updates reach the closing
        /// window. The TCP connection is then closed if open and the field cleared, the service
        /// container disposed, and the application shut down.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            dispatcherActiveAlarmCountDelegate -= DispatcherActiveAlarmCount;
            dispatcherActiveAlarmListDelegate -= DispatcherActiveAlarmList;
            dispatcherEventListDelegate -= DispatcherEventList;
            dispatcherOperaListDelegate -= DispatcherOperaList;
            if(tcpNetworkService!=null && tcpNetworkService.IsOpen)
            {
                tcpNetworkService.Close();
            }
            tcpNetworkService = null;

            if (container != null)
            {
                container.Dispose();
            }
            Application.Current.Shutdown();
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~MainWindow()
        {
        }


        /// <summary>
        /// The choice rests on the menu item's trimmed CommandParameter text. Exit and Restart both
        /// confirm, close the CCTV view, record shutdownMode and call Application.Current.Shutdown.
        /// Restart also launches a new process. Any other parameter does nothing, and the sender
        /// must be a MenuItem.
        /// </summary>
        private void SystemExit_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as System.Windows.Controls.MenuItem).CommandParameter.ToString().Trim() == "Exit")
            {
                var _result = SelrevanMessageBox.Show(this, Utils.Localize("message.mainwindow.exitSystem"), Utils.Localize("message.mainwindow.exitSystemCue"), MessageBoxButton.OKCancel);
                if (_result == MessageBoxResult.OK)
                {
                    this.closeCCTV();
                    // shutdownMode is set before Shutdown because Window_Closing checks it to skip
                    // its own prompt.
                    shutdownMode = AppShutdownMode.ClickExitButton;
                    Application.Current.Shutdown();
                }
            }
            else if ((sender as System.Windows.Controls.MenuItem).CommandParameter.ToString().Trim() == "Restart")
            {
                var _result = SelrevanMessageBox.Show(this, Utils.Localize("message.mainwindow.exitSystem"), Utils.Localize("message.mainwindow.exitSystemCue"), MessageBoxButton.OKCancel);
                if (_result == MessageBoxResult.OK)
                {
                    this.closeCCTV();
                    shutdownMode = AppShutdownMode.ClickResertButton;
                    Application.Current.Shutdown();
                    // The new process is started from the exe's own folder, and its exe name
                    // comes from the entry assembly's name.
                    ResertSystem();
                }
            }
        }

        /// <summary>
        /// For example, an entry assembly named Client gives the path StartupPath + "\Client.exe".
        /// </summary>
        private void ResertSystem()
        {
            System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + string.Format("\\{0}.exe", Assembly.GetEntryAssembly().GetName().Name));
        }

        /// <summary>
        /// Nothing restarts unless the chosen culture differs from the saved one and the user
        /// answers Yes. In that case the new culture is saved, every plugin subscription is
        /// removed, and SystemExit_Click runs with imLoginOut as sender, so that item's
        /// CommandParameter decides between exit and restart. After No, or when the culture is
        /// unchanged, SetCulture still runs so the menu check marks match the culture that stays
        /// active.
        /// </summary>
        private void ChangeLanguage_Click(object sender, RoutedEventArgs e)
        {
            var _currCulture = Selrevan.Client.Plat.Properties.Settings.Default.Culture.Trim();
            var _newCulture = ((sender as System.Windows.Controls.MenuItem).CommandParameter).ToString();
            if (_currCulture != _newCulture)
            {
                var _result = SelrevanMessageBox.Show(this, Utils.Localize("message.mainwindow.ChangeLanguage"), Utils.Localize("message.mainwindow.ChangeLanguageTitle"), MessageBoxButton.YesNo);
                if (_result == MessageBoxResult.Yes)
                {
                    SetCulture(_newCulture);
                    foreach (var pluginName in pluginManager.GetAllSubscriptionPluginNames(true))
                    {
                        pluginManager.RemovePluginSubscription(pluginName);
                    }
                    this.SystemExit_Click(imLoginOut, e);
                }
                else
                {
                    SetCulture(_currCulture);
                }
            }
            else
            {
                SetCulture(_newCulture);
            }
        }

        private void SetCulture(string culture)
        {
            // A null or empty culture name falls back to "zh-CN".
            culture = string.IsNullOrEmpty(culture) ? "zh-CN" : culture;
            // Exactly one language item ends up checked, the one whose CommandParameter equals the
            // culture. If none match, all are unchecked.
            foreach (var item in miLanguage.Items)
            {
                var menu = item as System.Windows.Controls.MenuItem;
                if (menu != null)
                {
                    if (menu.CommandParameter.ToString() == culture)
                    {
                        menu.IsChecked = true;
                    }
                    else
                    {
                        menu.IsChecked = false;
                    }
                }
            }
            var _ci = new CultureInfo(culture);
            Properties.Resources.Culture = _ci;
            // Only the calling thread's cultures change; other threads keep theirs.
            System.Threading.Thread.CurrentThread.CurrentCulture = _ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = _ci;

            // Saving here is what ChangeLanguage_Click relies on to carry the choice into the
            // restarted process.
            Properties.Settings.Default.Culture = culture;
            Properties.Settings.Default.Save();

            // Invoking an empty delegate at ApplicationIdle priority blocks until the dispatcher
            // has handled all higher-priority pending work, giving the UI a chance to render
            // before returning.
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new NoArgDelegate(() => { }));
        }

        #region 皮肤修改

        private void btnThemeChange_Click(object sender, RoutedEventArgs e)
        {
            // The menu item's CommandParameter is passed on as the theme name.
            var _theme = ((sender as System.Windows.Controls.MenuItem).CommandParameter).ToString();
            SetTheme(_theme);
        }

        private void SetTheme(string themeName)
        {
            // The argument is always overwritten, so only the "Selrevan" theme is ever applied and
            // saved.
            themeName = "Selrevan";
            foreach (var item in miSkin.Items)
            {
                var menu = item as System.Windows.Controls.MenuItem;
                if (menu != null)
                {
                    if (menu.CommandParameter.ToString() == themeName)
                    {
                        menu.IsChecked = true;
                    }
                    else
                    {
                        menu.IsChecked = false;
                    }
                }
            }
            // An unknown name goes to the default branch, which also applies SelrevanTheme.
            switch (themeName)
            {
                case "Selrevan":
                    {
                        dockManager.Theme = new SelrevanTheme();
                        break;
                    }
                case "BlackPearlMetro":
                    {
                        dockManager.Theme = new BlackPearlMetroTheme();
                        break;
                    }
                case "BluePearlMetro":
                    {
                        dockManager.Theme = new BluePearlMetroTheme();
                        break;
                    }
                case "GoldPearlMetro":
                    {
                        dockManager.Theme = new GoldPearlMetroTheme();
                        break;
                    }
                case "DreamBlue":
                    {
                        dockManager.Theme = new DreamBlueTheme();
                        break;
                    }
                case "VS2010":
                    {
                        dockManager.Theme = new VS2010Theme();
                        break;
                    }
                case "ExpressionLight":
                    {
                        dockManager.Theme = new ExpressionLightTheme();
                        break;
                    }
                case "ExpressionDark":
                    {
                        dockManager.Theme = new ExpressionDarkTheme();
                        break;
                    }
                case "Aero":
                    {
                        dockManager.Theme = new AeroTheme();
                        break;
                    }
                case "Metro":
                    {
                        dockManager.Theme = new MetroTheme();
                        break;
                    }
                default:
                    {
                        dockManager.Theme = new SelrevanTheme();
                        break;
                    }
                }
            // The applied theme is shared through SelrevanClientConfig.Instance. Its resource
            // dictionary then replaces every merged dictionary of this window's Resources, so any
            // other merged dictionaries added there are dropped.
            SelrevanClientConfig.Instance.Theme = dockManager.Theme;
            var _dict = new ResourceDictionary() { Source = dockManager.Theme.GetResourceUri() };
            Resources.MergedDictionaries.Clear();
            Resources.MergedDictionaries.Add(_dict);

            Properties.Settings.Default.CurrentTheme = themeName;
            Properties.Settings.Default.Save();
            // The navigation buttons are cleared and rebuilt only when the navigation service
            // already exists.
            if(navigationService != null)
            {
                navigationService.RemoveALL();
                this.InitNavigationService();
            }
            this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new NoArgDelegate(() => { }));
        }

        #endregion

        #region 事件过滤条件

        //取本地存储事件过滤条件
        private void GetUserEventfilterLocalConfig()
        {
            try
            {
                // Rows are looked up by config key, the "MainWindow" module name and the user id.
                // Only the first row's "data" column is read as JSON. If there is no row, the
                // existing entity stays in place.
                var dt = localStorageService.Query(userEventfilterLocalConfig, "MainWindow", userCredentials.Id);
                if (dt.Rows.Count > 0)
                {
                    userEventfilterLocalConfigEntity = jsonSerilizer.Deserializ<UserEventfilterLocalConfigEntity>(dt.Rows[0]["data"].ToString());
                }
                // A value of -1 for level or type means no restriction. The filter flag is turned
                // on when any criterion is active, and this method never turns it off.
                if (userEventfilterLocalConfigEntity.eventlevel != -1 || userEventfilterLocalConfigEntity.eventtype != -1 ||
                    (userEventfilterLocalConfigEntity.localmachines != null && userEventfilterLocalConfigEntity.localmachines.Count > 0))
                {
                    EventInfoFilter = true;
                }
            }
            catch (Exception ex)
            {
                WinLog.WriteError(string.Format("获取本地存储事件过滤条件数据错误，错误消息--{0}，错误堆栈--{1}", ex.Message, ex.StackTrace));
            }
        }

        //保存本地存储事件过滤条件
        private int SaveUserEventfilterLocalConfig()
        {
            // When any criterion is active, EventFilterList is rebuilt from eventListWithGroupName
            // and bound to dgEvent. Otherwise the grid shows the unfiltered list. In both cases
            // the entity is saved as JSON, and the storage service's return value is passed back.
            if (userEventfilterLocalConfigEntity.eventlevel != -1 || userEventfilterLocalConfigEntity.eventtype != -1 ||
                (userEventfilterLocalConfigEntity.localmachines != null && userEventfilterLocalConfigEntity.localmachines.Count > 0))
            {
                // The list is cleared and refilled under its own lock.
                lock (EventFilterList) { EventFilterList.Clear(); }
                EventInfoFilter = true;
                foreach (var item in eventListWithGroupName)
                {
                    if (userEventfilterLocalConfigEntity.eventlevel != -1 && item.level != userEventfilterLocalConfigEntity.eventlevel)
                    {
                        continue;
                    }
                    if (userEventfilterLocalConfigEntity.eventtype != -1 && item.type != userEventfilterLocalConfigEntity.eventtype)
                    {
                        continue;
                    }
                    // A machine matches an event address when they are equal, or when the address
                    // starts with the machine address plus a separator. For a machine address
                    // "A#1" the prefix is "A#1-", so "A#1-3" matches. For "A" the prefix is "A#",
                    // so "A#2" matches but "AB" does not.
                    if (userEventfilterLocalConfigEntity.localmachines != null && userEventfilterLocalConfigEntity.localmachines.Count > 0
                        && userEventfilterLocalConfigEntity.localmachines.Find(new Predicate<MachineEntity>(x => item.addr == x.Address || item.addr.IndexOf(x.Address.Contains("#") ? x.Address + "-" : x.Address + "#") == 0)) == null)
                    {
                        continue;
                    }
                    lock (EventFilterList)
                    {
                        EventFilterList.Add(item);
                    }
                }
                dgEvent.ItemsSource = EventFilterList;
            }
            else
            {
                EventInfoFilter = false;
                dgEvent.ItemsSource = eventListWithGroupName;
            }
            // The settings are stored even when no criterion is active, so clearing the filters is
            // persisted too.
            string _data = jsonSerilizer.Serialize<UserEventfilterLocalConfigEntity>(userEventfilterLocalConfigEntity);
            return localStorageService.Save(userEventfilterLocalConfig, _data, Utils.Localize("message.mainwindow.event.FilterLocalConfigDesc"), "MainWindow", userCredentials.Id);
        }

        #endregion

        private void StatusCode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selectedStatCode of -1 means no status filter, and the grid shows the whole operaList.
            selectedStatCode = StatusCode.SelectedValue == null ? -1 : (int)StatusCode.SelectedValue;
            // FilterList is shared with DispatcherOperaList, which prepends to it by function
            // name. Here it is rebuilt from operaList by status instead. An item matches when the
            // converter's text for its SrvStatCode equals the Key of the selected
            // KeyValuePair<string,int>.
            if (selectedStatCode != -1)
            {
                FilterList.Clear();
                var convert = new OperateSatatusConverter();
                foreach (var item in operaList)
                {
                    if (convert.Convert(item.SrvStatCode, null, null, null).ToString() == ((KeyValuePair<string, int>)StatusCode.SelectedItem).Key)
                    {
                        FilterList.Add(item);
                    }
                }
                dgOperate.ItemsSource = FilterList;
            }
            else
            {
                dgOperate.ItemsSource = operaList;
            }
        }

        private void cbxEventLevel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection is stored as -1, meaning any level. The save call both rebuilds the
            // grid and persists the choice.
            userEventfilterLocalConfigEntity.eventlevel = cbxEventLevel.SelectedValue == null ? -1 : (int)cbxEventLevel.SelectedValue;
            SaveUserEventfilterLocalConfig();
        }

        private void cbxEventType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No selection is stored as -1, meaning any type, and the save call applies and
            // persists it as for the level.
            userEventfilterLocalConfigEntity.eventtype = cbxEventType.SelectedValue == null ? -1 : (int)cbxEventType.SelectedValue;
            SaveUserEventfilterLocalConfig();
        }

        private void imHideNavBar_Click(object sender, RoutedEventArgs e)
        {
            // The navigation column is collapsed to zero width, and btnShowNav is shown so it can
            // be brought back.
            layoutRoot.ColumnDefinitions[0].Width = new GridLength(0);
            btnShowNav.Visibility = Visibility.Visible;
        }

        private void btnUp_Click(object sender, RoutedEventArgs e)
        {
            scrList.PageUp();
        }

        private void btnDown_Click(object sender, RoutedEventArgs e)
        {
            scrList.PageDown();
        }

        private void scrList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The checks run in order, so the top-of-list case wins when the content does not
            // scroll. With ScrollableHeight 0 and offset 0, the first block hides Down. The second
            // then shows Down and hides Up.
            if (scrList.ScrollableHeight == e.VerticalOffset)
            {
                btnDown.Visibility = Visibility.Collapsed;
                btnUp.Visibility = Visibility.Visible;
            }
            if (e.VerticalOffset == 0)
            {
                btnUp.Visibility = Visibility.Collapsed;
                btnDown.Visibility = Visibility.Visible;
            }
            else if (e.VerticalOffset > 0 && e.VerticalOffset < scrList.ScrollableHeight)
            {
                btnDown.Visibility = Visibility.Visible;
                btnUp.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The dragged button's PluginEntity comes from the drag data and the target's from the
        /// sender. Dropping a button on itself acts as a click and navigates to that plugin.
        /// Otherwise the dragged plugin is removed and reinserted at the target's index, so it
        /// lands just before the target.
        /// </summary>
        private void wpNavigation_Drop(object sender, DragEventArgs e)
        {
            var Drop = e.Data;
            if (Drop != null && Drop.GetDataPresent(typeof(SelrevanButton)))
            {
                PluginEntity spe = (Drop.GetData(typeof(SelrevanButton)) as SelrevanButton).Tag as PluginEntity;
                PluginEntity dpe = (sender as SelrevanButton).Tag as PluginEntity;
                if (spe.PluginName == dpe.PluginName)
                {
                    IFramework.NavigateEventArgs arg = new IFramework.NavigateEventArgs();
                    arg.pluginEntity = (sender as System.Windows.Controls.Button).Tag;
                    this.navigationService_NavigationEventRised(sender, arg);
                }
                else if (spe != null && dpe != null && this.orderlist.RemoveAll(x => x.PluginName == spe.PluginName) > 0)
                {
                    // Example: with [A,B,C,D], dropping D on B removes D, finds B at index 1 and
                    // gives [A,D,B,C]. Dropping A on C gives [B,A,C,D].
                    this.orderlist.Insert(this.orderlist.FindIndex(x => x.PluginName == dpe.PluginName), spe);
                    // Each entry is "name|position", for example "A|0". The new order is saved to
                    // the server before the navigation bar is rebuilt from it.
                    this.PluginOrder = this.orderlist.Select(x => x.PluginName + "|" + this.orderlist.IndexOf(x).ToString()).ToList();
                    this.SavePluginOrder();
                    this.InitNavigationService();
                }
            }
        }

        private void wpNavigation_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && sender is SelrevanButton)
            {
                // Any move with the left button held over a navigation button starts a Move drag.
                // DoDragDrop does not return until the drag ends.
                DataObject data = new DataObject(typeof(SelrevanButton), sender);
                DragDrop.DoDragDrop(sender as SelrevanButton, data, DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Reads the order through the map-icon-group request, keyed by user id, the
        /// "PluginOrderCode" data code and the "MainWindow" module, and waits at most 10000 for a
        /// reply.
        /// </summary>
        private void GetPluginOrder()
        {
            var networkService = container.GetService(typeof(IFramework.INetworkService)) as IFramework.INetworkService;
            GetMapIconGroupReqInfo req = new GetMapIconGroupReqInfo();
            req.head.desc = Utils.Localize("message.mainwindow.event.getpluginorder");
            req.body.cond.uid = this.userCredentials.Id;
            req.body.cond.datacode = "PluginOrderCode";
            req.body.cond.modulename = "MainWindow";
            GetMapIconGroupRespInfo respinfo = null;
            if (networkService.Send<GetMapIconGroupReqInfo, GetMapIconGroupRespInfo>(req, ref respinfo, 10000) == IFramework.ClientSyncMessageStatCode.__ClientSyncMessageSuccess)
            {
                // Only data longer than five characters is deserialized. Shorter text, such as
                // "[]", leaves PluginOrder unchanged.
                if (respinfo.body.data.Length > 5)
                {
                    this.PluginOrder = jsonSerilizer.Deserializ<List<string>>(respinfo.body.data);
                }
            }
        }

        /// <summary>
        /// Writes PluginOrder as JSON under the same user, data code and module keys that
        /// GetPluginOrder reads. The send result is not checked.
        /// </summary>
        private void SavePluginOrder()
        {
            var networkService = container.GetService(typeof(IFramework.INetworkService)) as IFramework.INetworkService;
            AddMapIconGroupReqInfo req = new AddMapIconGroupReqInfo();
            req.head.desc = Utils.Localize("message.mainwindow.event.savepluginorder");
            req.body.uid = this.userCredentials.Id;
            req.body.datacode = "PluginOrderCode";
            req.body.modulename = "MainWindow";
            req.body.data = jsonSerilizer.Serialize<List<string>>(PluginOrder);
            AddMapIconGroupRespInfo respinfo = null;
            networkService.Send<AddMapIconGroupReqInfo, AddMapIconGroupRespInfo>(req, ref respinfo, 10000);
        }

        void DispatcherOperaList(IFramework.IOperateInfo info)
        {
            // New operations go first, so both lists run newest to oldest.
            operaList.Insert(0, info);
            // filterFuncName is a comma-separated list of function names kept out of FilterList.
            // Names must match whole entries, without trimming.
            if (!filterFuncName.Split(',').Contains(info.FuncName))
            {
                FilterList.Insert(0, info);
            }
            // Each call adds at most one item, so removing the last one keeps each list at
            // maxOperateRowCount. With a cap of 500, the 501st item drops the oldest.
            if (operaList.Count > maxOperateRowCount)
            {
                operaList.Remove(operaList.Last());
            }
            if (FilterList.Count > maxOperateRowCount)
            {
                FilterList.Remove(FilterList.Last());
            }
        }

        void DispatcherEventList(StatNotifyRespInfo.StatNotifyRespBody info)
        {
            // The raw event is prepended and the list capped under the eventList lock.
            lock (eventList)
            {
                eventList.Insert(0, info);

                if (eventList.Count > maxCommonEventRowCount)
                {
                    eventList.Remove(eventList.Last());
                }
            }

            // The grouped and filtered lists are updated here only when eventRowRefreshInterval is
            // 0; otherwise this handler leaves them unchanged.
            if (eventRowRefreshInterval == 0)
            {
                StatNotifyRespBodyWithGroupName temp = new StatNotifyRespBodyWithGroupName();
                var globalDataService = container.GetService(typeof(IFramework.IGlobalDataService)) as IFramework.IGlobalDataService;
                InfrastructureEntity.Entity.MachineEntity machine;
                // An address containing "#" is matched by prefix against the machine list, using
                // the same separator rule as the filter, and machines whose mactypeno equals
                // 10 are excluded. Other addresses must match exactly.
                if (info.addr.Contains("#"))//摄像机
                {
                    machine = globalDataService.GetGlobalDataMachineList().FirstOrDefault(x => info.addr.IndexOf(x.address.Contains("#") ? x.address + "-" : x.address + "#") == 0 && x.mactypeno != 10);
                }
                else
                {
                    machine = globalDataService.GetGlobalDataMachineList().FirstOrDefault(x => info.addr == x.address);
                }
                // The row gets the machine's group name, or an empty name when no machine matches
                // the address.
                if (machine != null)
                {
                    eventListWithGroupName.Insert(0, temp.Add(info, GetGroupName(machine.groupid)));
                }
                else
                {
                    eventListWithGroupName.Insert(0, temp.Add(info, ""));
                }

                if (eventListWithGroupName.Count > maxCommonEventRowCount)
                {
                    eventListWithGroupName.Remove(eventListWithGroupName.Last());
                }
                //根据过滤条件刷新
                if (EventInfoFilter)
                {
                    if (userEventfilterLocalConfigEntity.localmachines != null && userEventfilterLocalConfigEntity.localmachines.Count > 0
                    && userEventfilterLocalConfigEntity.localmachines.Find(new Predicate<MachineEntity>(x => info.addr == x.Address || info.addr.IndexOf(x.Address.Contains("#") ? x.Address + "-" : x.Address + "#") == 0)) == null)
                    {
                        return;
                    }
                    if (userEventfilterLocalConfigEntity.eventlevel != -1 && userEventfilterLocalConfigEntity.eventlevel != info.level)
                    {
                        return;
                    }
                    // The type setting holds a value of the "eventtype" dictionary, so it is
                    // compared against info.type, as in the rebuild.
                    if (userEventfilterLocalConfigEntity.eventtype != -1 && userEventfilterLocalConfigEntity.eventtype != info.type)
                    {
                        return;
                    }

                    // The filtered list gets its entry from a second temp.Add call with the same
                    // group name rule.
                    if (machine != null)
                    {
                        EventFilterList.Insert(0, temp.Add(info, GetGroupName(machine.groupid)));
                    }
                    else
                    {
                        EventFilterList.Insert(0, temp.Add(info, ""));
                    }

                    // EventFilterList uses the same cap as the other event lists, dropping its
                    // last entry.
                    if (EventFilterList.Count > maxCommonEventRowCount)
                    {
                        EventFilterList.Remove(EventFilterList.Last());
                    }

                }
            }
        }

        private void DispatcherActiveAlarmList(IFramework.IEventInfo info)
        {
            // The shared active-alarm list is locked for the whole lookup, insert and trim.
            lock (globalDataService.GetActiveAlarmList())
            {
                // A group name is set only when MachineName is non-empty and matches a known
                // machine name. The group itself is then looked up by RealNodeAddr.
                if (!String.IsNullOrEmpty(info.MachineName) && globalDataService.GetGlobalDataMachineList().FirstOrDefault(x => x.name == info.MachineName) != null)
                {
                    info.GroupName = GetGroupNameByAddr(info.RealNodeAddr);
                }
                globalDataService.GetActiveAlarmList().Insert(0, info);
                if (globalDataService.GetActiveAlarmList().Count > maxCommonEventRowCount)
                {
                    // The list is capped at maxCommonEventRowCount by dropping the last entry.
                    globalDataService.GetActiveAlarmList().Remove(globalDataService.GetActiveAlarmList().Last());
                }
            }
        }

        private void DispatcherActiveAlarmCount()
        {
            // Once the count reaches the cap, the tab title shows it with a "+", since older
            // alarms have been dropped. With a cap of 1000, 1000 shows as "1000+" and 999 as
            // "999".
            if (globalDataService.GetActiveAlarmList().Count >= maxCommonEventRowCount)
            {
                this.txtActiveAlarm.Text = string.Format(Utils.Localize("ui.mainwindow.tabitem.title.activealarm"), string.Concat(globalDataService.GetActiveAlarmList().Count, "+"));
            }
            else
            {
                this.txtActiveAlarm.Text = string.Format(Utils.Localize("ui.mainwindow.tabitem.title.activealarm"), globalDataService.GetActiveAlarmList().Count);
            }
            ShowEventLinkMonitorPlugin();
        }
    }
}
