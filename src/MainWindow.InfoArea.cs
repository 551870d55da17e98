/*
 * Handles the main window's information area: active alarm messages, the operation and event logs,
 * the lists that feed their filters, the log panel layout, and a few actions that open external
 * tools or web pages. Alarm responses are read on the receiving thread, but every change to the
 * shared active alarm list and its grid is queued to the UI dispatcher. The count display and the
 * blinking alarm light are queued after that work. Group names for alarms come from the machine
 * list and the group hierarchy in the global data service. Clearing, refresh pausing and filter
 * changes work on the same lists and timers that the event grid is bound to.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Data.OleDb;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Windows.Input;
using Microsoft.Win32;
using Selrevan.Client.Common;
using Selrevan.Client.Common.Controls;
using Selrevan.Client.Common.Converters;
using Selrevan.Client.Common.Log;
using Selrevan.Client.Framework;
using Selrevan.Client.Framework.Entity;
using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity.Entity;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.InfrastructureEntity.Protocol.Analysis;
using Selrevan.Client.Plat.Entity;
using Selrevan.Client.Plugins.UserManage.Entity;
using Xceed.Wpf.AvalonDock.Layout;
using System.Configuration;
using System.Windows.Media.Animation;
using System.Text.RegularExpressions;

namespace Selrevan.Client.Plat
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region 主动告警相关

        /// <summary>
        /// 接受主动告警事件
        /// </summary>
        /// <param name="processor"></param>
        private void ReceivedActiveAlarmEvent(ISelrevanMessageProcessor processor)
        {
            // The raw JSON is deserialized twice. The first pass reads only the header, and the
            // second pass, taken only for a successful "getalarmactive_resp", reads the full alarm
            // body.
            string msg = processor.Response;
            try
            {
                //反序列化
                var serializeService = container.GetService(typeof(IJsonSerializerService)) as IJsonSerializerService;
                var reqFormat = serializeService.Deserializ<ProtocolBase>(msg);

                // Any other function code, or any status other than success, leaves the list
                // untouched and skips the count and light updates.
                if (reqFormat.head.fc == "getalarmactive_resp" && reqFormat.head.stat == (int)StatEnum.Success)
                {
                    GetAlarmActiveRespInfo respInfo = serializeService.Deserializ<GetAlarmActiveRespInfo>(msg);

                    if (respInfo != null && respInfo.body != null && respInfo.body.alarmactives != null)
                    {
                        // This lock is held only while the work is queued. The queued delegate
                        // runs later on the UI thread, after the lock is released.
                        lock (globalDataService.GetActiveAlarmList())
                        {
                            dgActiveAlarm.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Each incoming alarm is matched to an existing row by its
                                // RealNodeAddr. A match is updated in place, so one address keeps
                                // one row; otherwise a new row is created.
                                foreach (var alarm in respInfo.body.alarmactives)
                                {

                                    IEventInfo foundEvent = (from x in globalDataService.GetActiveAlarmList() where x.RealNodeAddr.Equals(alarm.addr) select x).FirstOrDefault();
                                    if (foundEvent != null)
                                    {
                                        foundEvent.EventNo = alarm.eventno;
                                        foundEvent.EventDescr = alarm.eventdescr;
                                        foundEvent.EventValue = alarm.eventvalue;
                                        // A milliseconds suffix is appended to the time the server
                                        // sends, so a value "T" is stored as "T.000" and matches
                                        // the time format of the other rows.
                                        foundEvent.NotifyTime = string.Format("{0}.000", alarm.eventtime);
                                        foundEvent.EventTypeColorValue = "red";
                                        foundEvent.EventLevelNo = alarm.eventlevel;
                                        foundEvent.MachineName = alarm.macname;
                                        foundEvent.EventTypeDescr = alarm.eventtypedescr;
                                        foundEvent.sname = alarm.sname;

                                        // The group name of an existing row is refreshed only when
                                        // the alarm names a machine that exists in the global
                                        // machine list. Otherwise the row keeps the group name it
                                        // already has.
                                        if (!string.IsNullOrEmpty(alarm.macname) && (from x in globalDataService.GetGlobalDataMachineList() where x.name == alarm.macname select x).FirstOrDefault() != null)
                                        {
                                            foundEvent.GroupName = GetGroupNameByAddr(alarm.addr);
                                        }
                                    }
                                    else
                                    {
                                        // New rows always get a group name looked up from the
                                        // address, and that name is empty when no machine or group
                                        // matches.
                                        IEventInfo e = new EventInfo
                                        {
                                            RealNodeAddr = alarm.addr,
                                            EventNo = alarm.eventno,
                                            EventDescr = alarm.eventdescr,
                                            EventValue = alarm.eventvalue,
                                            NotifyTime = string.Format("{0}.000", alarm.eventtime),
                                            EventTypeColorValue = "red",
                                            EventLevelNo = alarm.eventlevel,
                                            MachineName = alarm.macname,
                                            EventTypeDescr = alarm.eventtypedescr,
                                            sname = alarm.sname,
                                            GroupName = GetGroupNameByAddr(alarm.addr)
                                        };
                                        // New alarms go in at index 0, so the newest is at the top
                                        // and the last entry is the oldest. When the count goes
                                        // past maxCommonEventRowCount, one entry is removed from
                                        // the end. With a limit of 500, the 501st insert drops the
                                        // oldest row and the list stays at 500.
                                        lock (globalDataService.GetActiveAlarmList())
                                        {
                                            globalDataService.GetActiveAlarmList().Insert(0, e);
                                            if (globalDataService.GetActiveAlarmList().Count > maxCommonEventRowCount)
                                            {
                                                //移除时间最早的事件
                                                globalDataService.GetActiveAlarmList().Remove(globalDataService.GetActiveAlarmList().Last());
                                            }
                                        }
                                    }

                                }
                            }), null);
                        }
                        // The count and the blinking light are queued after the update, so they
                        // read the list on its own thread once the queued rows are added.
                        txtActiveAlarm.Dispatcher.BeginInvoke(dispatcherActiveAlarmCountDelegate, null);
                        txtActiveAlarm.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // An empty list stops the alarm light and a non-empty list starts it.
                            // Both calls check a flag, so a repeated call does not restart the
                            // animation.
                            if (globalDataService.GetActiveAlarmList().Count == 0)
                            {
                                StopEventLinkStoryboard();
                            }
                            else
                            {
                                BeginEventLinkStoryboard();
                            }
                        }), null);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion 主动告警相关

        /// <summary>
        /// 清空操作记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelStatusCode(object sender, RoutedEventArgs e)
        {
            // Only the operation record list is cleared; event and alarm data are left alone.
            operaList.Clear();
        }

        /// <summary>
        /// 清除全部操作记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelAllStatusCode(object sender, RoutedEventArgs e)
        {
            operaList.Clear();
        }

        /// <summary>
        /// 清除部分事件记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelEventStatusCode(object sender, RoutedEventArgs e)
        {
            // Each collection is locked on its own object, because other threads add events to
            // these lists.
            lock (eventList)
            {
                eventList.Clear();
            }

            lock (eventListWithGroupName)
            {
                eventListWithGroupName.Clear();
            }

            // A positive eventRowRefreshInterval means the grid shows noTimelyEventList, a
            // buffered list filled on a timer. That list, the filter list and the grid binding are
            // reset as well.
            if (eventRowRefreshInterval > 0)
            {
                lock (noTimelyEventList)
                {
                    eventListWithGroupName.Clear();
                    noTimelyEventList.Clear();
                    EventFilterList.Clear();

                    // Setting ItemsSource to null first forces the DataGrid to rebind, even though
                    // the same list instance is assigned again.
                    dgEvent.ItemsSource = null;
                    dgEvent.ItemsSource = noTimelyEventList;

                    // Stopping and starting the timer restarts its interval countdown, so the next
                    // refresh comes a full interval after the clear.
                    EventTimer.Stop();
                    EventTimer.Start();
                }
            }
        }

        /// <summary>
        /// 清除全部事件记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DelAllEventStatusCode(object sender, RoutedEventArgs e)
        {
            // Clears the raw event list and the list with group names. The buffered list and the
            // filters are left as they are.
            lock (eventList)
            {
                eventList.Clear();
            }
            lock (eventListWithGroupName)
            {
                eventListWithGroupName.Clear();
            }
        }

        /// <summary>
        ///     获取应用程序状态码列表
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, int>> GetStatCodes()
        {
            // The first entry is "All" with the value -1, which cannot clash with a status code.
            // One entry follows for each enum value, labelled by the status converter.
            List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();
            OperateSatatusConverter converter = new OperateSatatusConverter();
            list.Add(new KeyValuePair<string, int>(Utils.Localize("message.mainwindow.all"), -1));
            foreach (ServerMessageStatCode stat in Enum.GetValues(typeof(ServerMessageStatCode)))
            {
                var kvo =
                    new KeyValuePair<string, int>(converter.Convert(stat, null, null, null).ToString(), (int)stat);
                list.Add(kvo);
            }
            return list;
        }

        /// <summary>
        ///     获取事件级别列表
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, int>> GetEventLevels()
        {
            List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();
            list.Add(new KeyValuePair<string, int>(Utils.Localize("message.mainwindow.all"), -1));
            // Produces 257 entries: "All" as -1 followed by levels 0 through 255, each labelled
            // with the level number.
            for (int i = 0; i <= 255; i++)
            {
                var kvo =
                    new KeyValuePair<string, int>("级别" + i, i);
                list.Add(kvo);
            }
            return list;
        }

        /// <summary>
        /// 在系统加载完成后获取系统中的所有数据字典
        /// </summary>
        public void GetGlobalDataEntityList()
        {
            string datatype = "eventtype";

            // Reads the cached dictionary list from the global data service and keeps only the
            // items whose bindcode is "eventtype".
            GetDictionaryRespInfo resp = (container.GetService(typeof(IGlobalDataService)) as IGlobalDataService).GetGlobalData(GlobalDataEnum.DictionaryList) as GetDictionaryRespInfo;
            if (resp.body != null)
            {
                List<GetDictionaryRespInfo.GetDictionaryRespBody> listItem = resp.body.Where(p => p.bindcode == datatype).ToList();

                // num is a 1-based sequence in the order of the filtered items: the first event
                // type gets 1, the second 2, and so on.
                int num = 0;
                foreach (GetDictionaryRespInfo.GetDictionaryRespBody i in listItem)
                {
                    num++;
                    DicItemEntity dicItem = new DicItemEntity
                    {
                        num = num,
                        itemid = i.itemid,
                        dispmember = i.dispmember,
                        datamember = i.datamember,
                        issysdefine = i.issysdefine,
                        sorter = i.sorter,
                        c1 = i.c1.Trim(),
                        c2 = i.c2.Trim(),
                        c3 = i.c3.Trim(),
                        c4 = i.c4.Trim(),
                        c5 = i.c5.Trim(),
                        dicid = i.dicid
                    };
                    // Items are added to the shared dicItemList field, which GetEventTypeNo then
                    // reads.
                    dicItemList.Add(dicItem);
                }
            }
        }

        /// <summary>
        /// 获取数据字典里的事件类型
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<string, int>> GetEventTypeNo()
        {
            // Loads the event type dictionary into dicItemList before building the list. Each
            // datamember must hold an integer string, or Convert.ToInt32 throws.
            GetGlobalDataEntityList();

            List<KeyValuePair<string, int>> list = new List<KeyValuePair<string, int>>();

            list.Add(new KeyValuePair<string, int>(Utils.Localize("message.mainwindow.all"), -1));
            foreach (var item in dicItemList)
            {
                list.Add(new KeyValuePair<string, int>(item.dispmember, System.Convert.ToInt32(item.datamember)));
            }
            return list;
        }

        /// <summary>
        ///     日志显示切换按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHideInfoBar_Click(object sender, RoutedEventArgs e)
        {
            // The hide button on the info bar does the same toggle as the event info button.
            btnEventInfo_Click(null, null);
        }

        /// <summary>
        ///     日志显示切换按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnEventInfo_Click(object sender, RoutedEventArgs e)
        {
            // When the log tab is visible, the monitor control and dock manager are stretched over
            // three grid rows and the splitter, hide button and log tab are collapsed. The other
            // branch shrinks them back to one row and shows the log area again.
            if (tabLog.Visibility == Visibility.Visible)
            {
                monitorUserControl.SetValue(Grid.RowSpanProperty, 3);
                dockManager.SetValue(Grid.RowSpanProperty, 3);
                splitter.Visibility = Visibility.Collapsed;
                btnHideInfoBar.Visibility = Visibility.Collapsed;
                tabLog.Visibility = Visibility.Collapsed;
            }
            else
            {
                monitorUserControl.SetValue(Grid.RowSpanProperty, 1);
                dockManager.SetValue(Grid.RowSpanProperty, 1);
                splitter.Visibility = Visibility.Visible;
                btnHideInfoBar.Visibility = Visibility.Visible;
                tabLog.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        ///     状态码刷新切换按钮事件响应方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EventRefreshSwitch_Click(object sender, RoutedEventArgs e)
        {
            SelrevanButton btnclicked = sender as SelrevanButton;
            // True means events are refreshing, so the button offers "pause" with the delete
            // style; false offers "start" with the normal style.
            eventRefreshSwitch = !eventRefreshSwitch;
            if (eventRefreshSwitch)
            {
                btnclicked.Content = Utils.Localize("message.mainwindow.event.refreshpause");
                btnclicked.SetResourceReference(StyleProperty, "DeleteButtonStyle");
            }
            else
            {
                btnclicked.Content = Utils.Localize("message.mainwindow.event.refreshstart");
                btnclicked.SetResourceReference(StyleProperty, "NormalButtonStyle");
            }
        }

        private void dgEvent_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        ///     将CommonEvent的内容复制到剪切板
        /// </summary>
        private void CopyEventUpData()
        {
            // Does nothing when no rows are selected. A selected item that is not a
            // StatNotifyRespBodyWithGroupName becomes null in the list and is serialized as null.
            if (dgEvent.SelectedItems != null && dgEvent.SelectedItems.Count > 0)
            {
                List<StatNotifyRespBodyWithGroupName> bodies =
                    new List<StatNotifyRespBodyWithGroupName>();
                foreach (var item in dgEvent.SelectedItems)
                {
                    bodies.Add(item as StatNotifyRespBodyWithGroupName);
                }

                Clipboard.SetText(jsonSerilizer.Serialize(bodies));
            }
        }

        /// <summary>
        ///     复制事件记录内容至剪贴板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CopyEventUpData_Click(object sender, RoutedEventArgs e)
        {
            // Copies the grid's selected cell contents through the shared helper, rather than
            // using the JSON copy above.
            Utils.DataGridCellInfoToClipboard(dgEvent);
        }

        /// <summary>
        ///     事件过滤状态切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EventFilterSwitch_Click(object sender, RoutedEventArgs e)
        {
            // The selector gets the current machine filter list. Its DataChange event calls
            // DataChanged, which replaces machines and saves the config before this method reads
            // machines.Count.
            MacFilterSeletor selector = new MacFilterSeletor(container, machines);
            selector.DataChange += DataChanged;
            if (selector.ShowDialog() == true)
            {
                // After OK, the button label and style show whether any device filter is active:
                // an empty list means no filtering.
                if (machines.Count == 0)
                {
                    macFilterBtn.Content = Selrevan.Client.Common.Utils.Localize("message.mainwindow.event.filterdevice");
                    macFilterBtn.SetResourceReference(Button.StyleProperty, "NormalButtonStyle");
                }
                else
                {
                    macFilterBtn.Content = Selrevan.Client.Common.Utils.Localize("message.mainwindow.event.devicefiltered");
                    macFilterBtn.SetResourceReference(Button.StyleProperty, "DeleteButtonStyle");
                }
                SelrevanMessageBox.Show(this, Utils.Localize("message.common.set.done"));
            }
        }

        [Obsolete("测试多屏的分屏功能，请不要调用该方法")]
        private void EventFilterSwitch_Click1(object sender, RoutedEventArgs e)
        {
            mainContentAreaService.Float("DeviceManage");
        }

        /// <summary>
        /// 设备过滤条件变更后保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        public void DataChanged(object sender, DataChangeEventArgs args)
        {
            // The chosen machine list becomes both the active filter and the user's local filter
            // config, and it is saved at once so the choice persists.
            machines = args.machinelist;
            userEventfilterLocalConfigEntity.localmachines = machines;
            SaveUserEventfilterLocalConfig();
        }

        private void dgActiveAlarm_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A null selection leaves dgAlarm_selecteditem at its previous value rather than
            // clearing it.
            object alarm = dgActiveAlarm.SelectedItem;
            if (alarm != null)
            {
                dgAlarm_selecteditem = alarm as IEventInfo;
            }
        }

        private string GetEventLogID(IEventInfo eventInfo)
        {
            string id = "";
            // Returns an empty string when the TCP connection is closed, when the send does not
            // succeed, or when any exception is logged.
            if (tcpNetworkService.IsOpen)
            {
                try
                {
                    GetIoEventLogReqInfo request = new GetIoEventLogReqInfo();

                    request.head.type = ProtocolBase.Protocol_Type.plat2svr;
                    request.head.fc = "getioeventlog_req";
                    request.head.seq = System.Guid.NewGuid().ToString("D");
                    request.head.stat = (int)StatEnum.Success;
                    request.head.desc = Selrevan.Client.Common.Utils.Localize("message.analysis.geteventlog");

                    request.body.cond.id = "";

                    //根据遥信地址查找时间前后一秒内的事件
                    request.body.cond.starttime = DateTime.Parse(eventInfo.NotifyTime).AddSeconds(-1).ToString();
                    request.body.cond.endtime = DateTime.Parse(eventInfo.NotifyTime).AddSeconds(1).ToString();
                    request.body.cond.mactypeno = Int32.MinValue;
                    request.body.cond.iotypeno = Int32.MinValue;
                    request.body.cond.eventno = Int32.MinValue;
                    request.body.cond.status = Int32.MinValue;
                    request.body.cond.eventlevel = Int32.MinValue;
                    request.body.cond.eventvalue = "";
                    request.body.cond.rnaddr = eventInfo.RealNodeAddr;
                    request.body.cond.rnname = "";
                    request.body.cond.macaddr = "";
                    request.body.cond.macname = "";
                    request.body.cond.eventtype = Int32.MinValue;
                    request.body.page.pgindex = 1;
                    request.body.page.pgsize = 100;
                    ISelrevanMessageProcessorFactory messageProcessorFactory =
                        this.container.GetService(typeof(ISelrevanMessageProcessorFactory)) as ISelrevanMessageProcessorFactory;
                    ISelrevanMessageProcessor messageProcessor = messageProcessorFactory.CreateInstance();
                    messageProcessor.Request = request;
                    GetIoEventLogRespInfo resp = null;
                    // Waits up to 10000 ms for the reply and takes the id of the first log in the
                    // page of up to 100. An empty result throws inside the try, so it is logged
                    // and the id stays empty.
                    if (tcpNetworkService.Send<GetIoEventLogReqInfo, GetIoEventLogRespInfo>(request, ref resp, 10000)
                         == ClientSyncMessageStatCode.__ClientSyncMessageSuccess)
                    {
                        id = resp.body.ioeventlogs[0].id;
                    }
                }
                catch (Exception ex)
                {
                    WinLog.WriteError(ex.Message);
                }
            }
            return id;
        }

        /// <summary>
        /// 告警灯闪烁
        /// </summary>
        private void BeginEventLinkStoryboard()
        {
            if (activeAlarmStoryboard == null)
            {
                return;
            }

            // The flag is set at once, before the queued Begin runs, so several quick calls start
            // the storyboard only once.
            if (!isActiveAlarmStoryboardBegin)
            {
                isActiveAlarmStoryboardBegin = true;
                activeAlarmStoryboard.Dispatcher.BeginInvoke(new Action(() =>
                {
                    activeAlarmStoryboard.Begin();
                }), null);
            }
        }

        /// <summary>
        /// 停止告警灯闪烁
        /// </summary>
        private void StopEventLinkStoryboard()
        {
            if (activeAlarmStoryboard == null)
            {
                return;
            }

            // Mirrors the begin logic: the flag is cleared at once and only one Stop is queued,
            // however many times this is called.
            if (isActiveAlarmStoryboardBegin)
            {
                isActiveAlarmStoryboardBegin = false;
                activeAlarmStoryboard.Dispatcher.BeginInvoke(new Action(() =>
                {
                    activeAlarmStoryboard.Stop();
                }), null);
            }
        }

        private void InfoService(string name, string type)
        {
            try
            {
                #region 回放服务的
                // Only the "PlayBack" service is handled; any other name or type does nothing.
                if (name == "PlayBack")
                {
                    if (type == "ON")
                    {
                        // Starts the playback program from a path under the application's startup
                        // folder.
                        System.Diagnostics.Process.Start(System.Windows.Forms.Application.StartupPath + "\\Controls\\CCTV\\HIK\\ISMS\\bin\\IVMSPlayBack.exe");
                    }
                    else if (type == "OFF")
                    {
                        // Turning playback off sends a JSON message with operate "0" to a local
                        // TCP listener on the port from the TcpPort app setting. A missing setting
                        // throws, and the catch logs it.
                        PlayBackEntity Model = new PlayBackEntity();
                        Model.operate = "0";
                        string json = (container.GetService(typeof(IJsonSerializerService)) as IJsonSerializerService).Serialize<PlayBackEntity>(Model);
                        string tcpport = System.Configuration.ConfigurationManager.AppSettings["TcpPort"].ToString();
                        TCPLINK client = new TCPLINK("视频", "127.0.0.1", tcpport);
                        client.SendMsg(json);
                        client.DisConnect();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                WinLog.WriteError(string.Format("通知服务{0}发生错误,{1}", name, ex.Message));
            }
        }

        private string GetGroupName(string gid)
        {
            var globalData = container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
            List<GroupEntity> Group = globalData.GetGlobalData(GlobalDataEnum.GroupManageLists) as List<GroupEntity>;
            List<GroupEntity> GroupOfThisMachine = new List<GroupEntity>();
            // Returns an empty string when gid is not a known group.
            if (Group.Find(p => p.Id == gid) != null)
            {
                GroupOfThisMachine.Add(Group.Find(p => p.Id == gid));
                if (GroupOfThisMachine.Count > 0)
                {
                    int level = GroupOfThisMachine.Last().Level;
                    // Walks up the ParentID chain until it reaches a group of level 1 or below.
                    // For example, a level-3 group collects its level-2 parent and then the
                    // level-1 grandparent.
                    while (level > 1)
                    {
                        GroupOfThisMachine.Add(Group.Find(p => p.Id == GroupOfThisMachine.Last().ParentID));
                        level = GroupOfThisMachine.Last().Level;
                    }
                }

                if (GroupOfThisMachine.Count > 1)
                {
                    // With two or more groups in the chain, the name is "level-1 name - level-2
                    // name", so deeper levels are never shown. A level-1 group alone returns just
                    // its own name.
                    return GroupOfThisMachine.Find(x => x.Level == 1).Name + " - " + GroupOfThisMachine.Find(x => x.Level == 2).Name;
                }
                else
                {
                    return GroupOfThisMachine.Find(x => x.Level == 1).Name;
                }

            }
            else
            {
                return "";
            }
        }

        private string GetGroupNameByAddr(string EventAddr)
        {
            string gid = "";
            // The address format decides the match. An address containing "#" is matched to the
            // first machine whose address followed by "-" appears in it; any other address is
            // matched on the machine address followed by "#". For example, "A-3#1" matches a
            // machine with address "A".
            if (EventAddr.Contains("#"))
            {
                var machine = globalDataService.GetGlobalDataMachineList().FirstOrDefault(x => EventAddr.Contains(x.address + "-"));
                gid = machine == null ? "" : machine.groupid;
            }
            else
            {
                var machine = globalDataService.GetGlobalDataMachineList().FirstOrDefault(x => EventAddr.Contains(x.address + "#"));
                gid = machine == null ? "" : machine.groupid;
            }
            // An empty group id means no machine was found or the machine has no group, and the
            // method returns an empty string.
            if (gid != "")
            {
                return GetGroupName(gid);
            }
            else
            {
                return "";
            }
        }

        private void btnActiveAlarmSearch_Click(object sender, RoutedEventArgs e)
        {
            // Pauses alarm refresh first, so the next refresh does not rebind the grid to the full
            // list and replace the search results.
            changeAlarmRefreshBtn(false);

            List<IEventInfo> selectAlarm = new List<IEventInfo>();

            foreach (IEventInfo x in globalDataService.GetActiveAlarmList())
            {
                // All three filters are substring matches combined with AND. An empty text box
                // matches every row, so empty fields show the whole list.
                if (x.RealNodeAddr.Contains(alarmSearchAddr.Text) && x.sname.Contains(alarmSearchSname.Text) && x.RealNodeName.Contains(alarmSearchContent.Text))
                {
                    selectAlarm.Add(x);
                }
            }

            dgActiveAlarm.ItemsSource = null;
            dgActiveAlarm.ItemsSource = selectAlarm;
        }

        private void stopAlarmRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Flips the refresh state; going back to refreshing also restores the full alarm list
            // in the grid.
            changeAlarmRefreshBtn(!alarmRefreshSwitch);
        }

        /// <summary>
        /// 改变告警刷新按钮状态
        /// </summary>
        /// <param name="Switch"></param>
        private void changeAlarmRefreshBtn(bool Switch)
        {
            alarmRefreshSwitch = Switch;

            if (alarmRefreshSwitch)
            {
                stopAlarmRefresh.Content = Utils.Localize("message.mainwindow.event.refreshpause");
                stopAlarmRefresh.SetResourceReference(StyleProperty, "DeleteButtonStyle");

                // Clearing ItemsSource and binding the global list again replaces any search
                // results with the live active alarm list.
                dgActiveAlarm.ItemsSource = null;
                dgActiveAlarm.ItemsSource = globalDataService.GetActiveAlarmList();
            }
            else
            {
                stopAlarmRefresh.Content = Utils.Localize("message.mainwindow.event.refreshstart");
                stopAlarmRefresh.SetResourceReference(StyleProperty, "NormalButtonStyle");
            }
        }

        public void ActivateWindow(IntPtr hWnd)
        {
            //将窗体激活 
            IntPtr foreWindownHwnd = MainWindow.GetForegroundWindow();
            // Returns early when the window is already in the foreground, so it is not shown or
            // maximized again.
            if (hWnd == foreWindownHwnd)
                return;
            //这段代码获得当前线程ID，窗体第1线程ID, 将窗体第1线程依附于当前线程, 再激活窗体, 最后将两线程的依附脱离 
            IntPtr foreWindownThreadId = GetWindowThreadProcessId(foreWindownHwnd, IntPtr.Zero);
            IntPtr windownThreadId = GetWindowThreadProcessId(hWnd, IntPtr.Zero);

            if (foreWindownThreadId != windownThreadId)
            {
                MainWindow.AttachThreadInput(foreWindownThreadId, windownThreadId, 1);              //Attach 
                MainWindow.SetForegroundWindow(hWnd);
                MainWindow.AttachThreadInput(foreWindownThreadId, windownThreadId, 0);              //detach 
            }
            else
            {
                MainWindow.SetForegroundWindow(hWnd);
            }

            // 显示窗体 
            MainWindow.ShowWindowAsync(hWnd, SW_SHOWMAXIMIZED);
        }

        private void GisBtn_Click(object sender, RoutedEventArgs e)
        {
            string url = @"http://gis.example/tramcar/home";
            // The GISLink app setting, when present, replaces the built-in default address.
            url = ConfigurationManager.AppSettings["GISLink"] == null ? url : ConfigurationManager.AppSettings["GISLink"];
            NavigationAndActiveURL(url);
        }

        /// <summary>
        /// 打开网页
        /// Shows the URL in a browser document of the content area, whose id is the URL; an open
        /// document of that URL is only activated.
        /// </summary>
        private void NavigationAndActiveURL(string url)
        {
            var contentAreaService = container.GetService(typeof(IMainContentAreaService)) as IMainContentAreaService;
            // The URL is both the document id and its title. An already open document is not
            // created again and the browser is not navigated again; it is only activated.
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
