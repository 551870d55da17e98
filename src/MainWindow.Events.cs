/*
 * Feeds the main window's event, active-alarm and operation grids from messages that the TCP
 * network service intercepts. InitStatusBarData reads refresh intervals and row caps from app
 * settings, binds each grid to its collection, registers the dispatcher delegates and, when an
 * interval is positive, attaches the timer handlers. Intercept sends Response, Notify and Report
 * messages to the operation path, and StatNotify messages to both the event path and the
 * active-alarm path. Those handlers build rows off the UI thread and post them through
 * Dispatcher.BeginInvoke. The timer ticks copy at most 100 items from the shared lists under a
 * lock and rebind the grids, so rows appear in batches. GetActiveAlarm pulls the server's active
 * alarms synchronously and merges them into the shared alarm list.
 */
namespace Selrevan.Client.Plat
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Interop;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using Microsoft.Win32;
    using Selrevan.Client.Common;
    using Selrevan.Client.Common.Controls;
    using Selrevan.Client.Common.Properties;
    using Selrevan.Client.Framework;
    using Selrevan.Client.Framework.Entity;
    using Selrevan.Client.IFramework;
    using Selrevan.Client.InfrastructureEntity.Entity;
    using Selrevan.Client.InfrastructureEntity.Protocol;
    using Selrevan.Client.Plat.Entity;
    using MachineEntity = Selrevan.Client.Plat.Entity.MachineEntity;

    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each numeric setting has a fallback that is used when parsing fails: 3 seconds for both
        /// refresh intervals, 500 for the common event row cap and 1000 for the operation row cap.
        /// An interval of zero or less binds that grid directly and attaches no timer. The
        /// interceptor is attached last, so no message reaches the handlers before their delegates
        /// and collections are set up.
        /// </summary>
        private void InitStatusBarData()
        {
            // TryParse rejects text such as "abc" without throwing and leaves the fallback to the
            // next line; a value of "0" parses and selects untimed mode below.
            if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings["EventRowRefreshInterval"].ToString(), out eventRowRefreshInterval))
            {
                eventRowRefreshInterval = 3;
            }

            if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings["AlarmRowRefreshInterval"].ToString(), out alarmRowRefreshInterval))
            {
                alarmRowRefreshInterval = 3;
            }

            if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings["MaxCommonEventRowCount"].ToString(), out maxCommonEventRowCount))
            {
                maxCommonEventRowCount = 500;
            }

            if (!int.TryParse(System.Configuration.ConfigurationManager.AppSettings["MaxOperateRowCount"].ToString(), out maxOperateRowCount))
            {
                maxOperateRowCount = 1000;
            }

            // The cast uses as, so activeAlarmStoryboard is null when the resource is missing or
            // is not a Storyboard.
            activeAlarmStoryboard = ActiveAlarmTab.Resources["alarm_storyboard"] as Storyboard;

            // Fills alarmEventPropertyNoList from a comma-separated setting before any message can
            // arrive.
            InitAlarmEventPropertyNoList();

            // These are the delegates that the background handlers hand to BeginInvoke; the
            // handlers post a row only after the delegate is attached here.
            dispatcherActiveAlarmCountDelegate += new DispatcherActiveAlarmCountDelegate(DispatcherActiveAlarmCount);
            dispatcherActiveAlarmListDelegate += new DispatcherActiveAlarmListDelegate(DispatcherActiveAlarmList);
            dispatcherEventListDelegate += new DispatcherEventListDelegate(DispatcherEventList);
            dispatcherOperaListDelegate += new DispatcherOperaListDelegate(DispatcherOperaList);
            // The operation grid is bound to operaList in both modes, so it does not depend on
            // either refresh interval.
            dgOperate.ItemsSource = operaList;

            //事件过滤显示
            if (eventRowRefreshInterval > 0)
            {
                // Timed mode: the grid starts empty and EventTimer_Tick rebuilds
                // eventListWithGroupName on each tick.
                eventListWithGroupName.Clear();
                dgEvent.ItemsSource = eventListWithGroupName;

                // TimeSpan(0, 0, n) is n seconds; for example, a setting of 3 gives a tick every
                // three seconds.
                EventTimer.Interval = new TimeSpan(0, 0, eventRowRefreshInterval);
                EventTimer.Tick += new EventHandler(EventTimer_Tick);
            }
            else
            {
                // Untimed mode: grouped rows are built once from whatever eventList holds at this
                // moment.
                eventListWithGroupName.Clear();
                foreach (StatNotifyRespInfo.StatNotifyRespBody item in eventList)
                {

                    StatNotifyRespBodyWithGroupName model = new StatNotifyRespBodyWithGroupName();
                    IGlobalDataService gds = container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
                    Selrevan.Client.InfrastructureEntity.Entity.MachineEntity machine;
                    if (item.addr.Contains("#"))
                    {
                        // An address containing '#' is matched by prefix: a machine whose own
                        // address contains '#' must start the event address followed by '-',
                        // otherwise followed by '#'. For example, machine "A1" matches event
                        // "A1#3", and machine "A1#3" matches "A1#3-2". Machines whose mactypeno
                        // equals 10 are never matched this way.
                        machine = gds.GetGlobalDataMachineList().FirstOrDefault(x => item.addr.IndexOf(x.address.Contains("#") ? string.Format("{0}-", x.address) : string.Format("{0}#", x.address)) == 0 && x.mactypeno != 10);
                    }
                    else
                    {
                        // An address without '#' must equal the machine address exactly; no prefix
                        // match is tried.
                        machine = gds.GetGlobalDataMachineList().FirstOrDefault(x => item.addr == x.address);

                    }
                    if (machine != null)
                    {
                        // A matched row is appended in eventList order and carries the group name
                        // of the machine's groupid.
                        eventListWithGroupName.Add(model.Add(item, GetGroupName(machine.groupid)));
                    }
                    else
                    {
                        // An unmatched row is inserted at the top with an empty group name, so
                        // rows without a machine collect above the matched ones in reverse order.
                        eventListWithGroupName.Insert(0, model.Add(item, ""));
                    }
                }
                dgEvent.ItemsSource = eventListWithGroupName;

            }
            if (alarmRowRefreshInterval > 0)
            {

                // The alarm grid is bound to noTimelyAlarmList, the capped copy that
                // AlarmTimer_Tick refills.
                dgActiveAlarm.ItemsSource = noTimelyAlarmList;

                AlarmTimer.Interval = new TimeSpan(0, 0, alarmRowRefreshInterval);
                AlarmTimer.Tick += new EventHandler(AlarmTimer_Tick);

                // UpdateTimer always ticks once a second and only polls the force-update flag.
                UpdateTimer.Interval = new TimeSpan(0, 0, 1);
                UpdateTimer.Tick += new EventHandler(UpdateTimer_Tick);

            }
            else
            {
                // Untimed mode binds the grid straight to the shared active-alarm list.
                dgActiveAlarm.ItemsSource = globalDataService.GetActiveAlarmList();
            }

            tcpNetworkService.CommunicationReceivedInterceptorEvent += new CommunicationReceivedInterceptorHandler(Intercept);
        }

        /// <summary>
        /// When eventRefreshSwitch is off the tick returns at once and leaves the grid on its last
        /// contents. Otherwise it snapshots events, attaches group names and rebinds the grid to
        /// either the filtered or the unfiltered list.
        /// </summary>
        private void EventTimer_Tick(object sender, EventArgs e)
        {
            if (!eventRefreshSwitch)
            {
                return;
            }
            // The lock on eventList is held only while items are copied, so the grouping work
            // below runs without blocking UpdateRsStatNotifyMsg, which locks the same object.
            noTimelyEventList.Clear();
            lock (eventList)
            {
                foreach (StatNotifyRespInfo.StatNotifyRespBody item in eventList)
                {
                    noTimelyEventList.Add(item);
                    // The copy is capped: if eventList holds 250 items, only the first 100 in its
                    // order are copied.
                    if (noTimelyEventList.Count >= 100) break;
                }
            }            

            eventListWithGroupName.Clear();
            foreach (StatNotifyRespInfo.StatNotifyRespBody item in noTimelyEventList)
            {
                StatNotifyRespBodyWithGroupName model = new StatNotifyRespBodyWithGroupName();
                IGlobalDataService gds = container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
                Selrevan.Client.InfrastructureEntity.Entity.MachineEntity machine;

                // Uses the same '#' prefix rule and mactypeno exclusion as the untimed branch of
                // InitStatusBarData.
                if (item.addr.Contains("#"))
                {
                    machine = gds.GetGlobalDataMachineList().FirstOrDefault(x => item.addr.IndexOf(x.address.Contains("#") ? string.Format("{0}-", x.address) : string.Format("{0}#", x.address)) == 0 && x.mactypeno != 10);
                }
                else {
                    machine = gds.GetGlobalDataMachineList().FirstOrDefault(x => item.addr == x.address);

                }
                if (machine != null)
                {
                    eventListWithGroupName.Add(model.Add(item, GetGroupName(machine.groupid)));
                }
                else
                {
                    // Unlike the untimed branch, an unmatched row is appended here, so the
                    // snapshot order is kept.
                    eventListWithGroupName.Add(model.Add(item, ""));
                }
            }
            // Clearing ItemsSource first makes the grid rebuild its rows even when the same
            // collection object is assigned back below.
            this.dgEvent.ItemsSource = null;
            // In filter mode a row must pass three tests. The local machine list must be empty or
            // match the row. The event level must be -1 or equal to the row's level. The event
            // type must be -1 or equal to the row's type.
            if (EventInfoFilter)
            {
                foreach (StatNotifyRespBodyWithGroupName item in eventListWithGroupName.Reverse())
                {
                    // A filter machine matches when its Address equals the row address, or by the
                    // same '#' and '-' prefix rule used for grouping, but without any mactypeno
                    // check.
                    if (userEventfilterLocalConfigEntity.localmachines == null || userEventfilterLocalConfigEntity.localmachines.Count <= 0
                        || userEventfilterLocalConfigEntity.localmachines.Find(x => item.addr == x.Address || item.addr.IndexOf(x.Address.Contains("#") ? string.Format("{0}-", x.Address) : string.Format("{0}#", x.Address)) == 0) != null)
                    {
                        if (userEventfilterLocalConfigEntity.eventlevel == -1 || userEventfilterLocalConfigEntity.eventlevel == item.level)
                        {
                            if (userEventfilterLocalConfigEntity.eventtype == -1 || userEventfilterLocalConfigEntity.eventtype == item.type)
                            {
                                lock (EventFilterList)
                                {
                                    // EventFilterList is not cleared between ticks. An address and
                                    // time pair already present is skipped, so the filtered view
                                    // accumulates new events across ticks without duplicates. The
                                    // list is walked oldest first, so the newest row ends on top.
                                    if (EventFilterList.FirstOrDefault(x => x.addr == item.addr && x.time == item.time) == null)
                                    {
                                        EventFilterList.Insert(0, item);
                                    }
                                    // Each insert is followed by at most one removal from the
                                    // bottom. With a cap of 500, a list at 500 grows to 501 and
                                    // drops back to 500.
                                    if (EventFilterList.Count > maxCommonEventRowCount)
                                    {
                                        EventFilterList.Remove(EventFilterList.Last());
                                    }
                                }
                            }
                        }
                    }
                }
                // The filtered view is a separate list, so switching EventInfoFilter off shows the
                // unfiltered rows again without losing it.
                this.dgEvent.ItemsSource = EventFilterList;
            }
            else
            {
                this.dgEvent.ItemsSource = eventListWithGroupName;
            }
            // Stop followed by Start restarts the interval countdown from the end of this tick.
            EventTimer.Stop();
            EventTimer.Start();
        }

        /// <summary>
        /// Copies up to 100 active alarms under a lock on the object returned by
        /// GetActiveAlarmList, which AddActiveAlarmInfo and GetActiveAlarm lock too. The copy is
        /// refreshed every tick; alarmRefreshSwitch only controls whether the grid is rebound.
        /// </summary>
        private void AlarmTimer_Tick(object sender, EventArgs e)
        {
            noTimelyAlarmList.Clear();
            lock (globalDataService.GetActiveAlarmList())
            {
                foreach (IEventInfo item in globalDataService.GetActiveAlarmList())
                {
                    noTimelyAlarmList.Add(item);
                    if (noTimelyAlarmList.Count >= 100) break;
                }
            }
            if (alarmRefreshSwitch)
            {
                dgActiveAlarm.ItemsSource = null;
                dgActiveAlarm.ItemsSource = noTimelyAlarmList;
            }

            AlarmTimer.Stop();
            AlarmTimer.Start();
        }

        /// <summary>
        /// When the global force-update flag is set, an alarm refresh runs right away instead of
        /// waiting for AlarmTimer. The flag is then cleared, so later one-second ticks do nothing
        /// until something sets it again.
        /// </summary>
        private void UpdateTimer_Tick(object sender, EventArgs e)
        {
            if (globalDataService.getFroceUpdataSwitch())
            {
                AlarmTimer_Tick(sender, e);
                globalDataService.setFroceUpdateSwitch(false);
                UpdateTimer.Stop();
                UpdateTimer.Start();
            }
        }

        /// <summary>
        /// Message types outside the five listed cases fall to default and are ignored. The
        /// handlers it calls do not touch the grids directly; they post their work to the grids'
        /// dispatchers.
        /// </summary>
        private void Intercept(ProtocolBase protocolBaseResp, string responseMessage)
        {
            switch (protocolBaseResp.head.type)
            {
                case ProtocolBase.Protocol_Type.Response:
                case ProtocolBase.Protocol_Type.Notify:
                case ProtocolBase.Protocol_Type.Report:
                    AddOperateInfo(protocolBaseResp,responseMessage);
                    break;
                // A StatNotify message goes to both paths, and each path checks head.fc itself
                // before doing anything.
                case ProtocolBase.Protocol_Type.StatNotify:
                    AddEventInfo(protocolBaseResp, responseMessage);
                    AddActiveAlarmInfo(protocolBaseResp, responseMessage);
                    break;
                default:
                    break;
            }
        }

        private void AddOperateInfo(ProtocolBase protocolBaseResp, string responseMessage)
        {
            // A selectedStatCode of -1 lets every message through. Any other value keeps only
            // messages whose head.stat equals it, so the operation list can be narrowed to one
            // server status code.
            if (selectedStatCode != -1 && protocolBaseResp.head.stat != selectedStatCode)
            {
                return;
            }
            NotifyMessageStatus notifyStatus;
            // A message counts as Success only when both stat and retcode equal their Success
            // values; a successful stat with any other retcode is recorded as Error.
            if (protocolBaseResp.head.stat == (int)StatEnum.Success && protocolBaseResp.head.retcode == (int)ResponseCode.Success)
            {
                notifyStatus = NotifyMessageStatus.Success;
            }
            else
            {
                notifyStatus = NotifyMessageStatus.Error;
            }
            // ModuleName is a fixed literal for every row; all other fields come from the message
            // head.
            IOperateInfo operateInfo = new OperateInfo
                        {
                            FuncName = protocolBaseResp.head.fc,
                            ModuleName = "模块编码",
                            OperateDescr = protocolBaseResp.head.desc,
                            OperDate = protocolBaseResp.head.time,
                            SrvStatCode = (ServerMessageStatCode)protocolBaseResp.head.stat,
                            BizErrorCode = protocolBaseResp.head.retcode,
                            Status = notifyStatus
                        };

            // BeginInvoke returns at once; DispatcherOperaList runs later on the UI thread with
            // this operateInfo as its argument.
            if (null != dispatcherOperaListDelegate)
            {
                dgOperate.Dispatcher.BeginInvoke(dispatcherOperaListDelegate, operateInfo);
            }
        }

        /// <summary>
        /// Only rs_stat_notify produces event rows; ht_stat_report and every other function code
        /// are ignored.
        /// </summary>
        public void AddEventInfo(ProtocolBase protocolBaseResp, string responseMessage)
        {
            switch (protocolBaseResp.head.fc)
            {
                case "rs_stat_notify":
                    UpdateRsStatNotifyMsg(protocolBaseResp, responseMessage);
                    break;
                case "ht_stat_report":
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// While the global data is invalid or eventRefreshSwitch is off, incoming events are
        /// dropped here rather than queued.
        /// </summary>
        private void UpdateRsStatNotifyMsg(ProtocolBase protocolBaseResp, string responseMessage)
        {
            if (!this.globalDataService.IsValid())
            {
                return;
            }

            if (!eventRefreshSwitch)
            {
                return;
            }

            // The as cast gives null for a message that is not a StatNotifyRespInfo, and such a
            // message is skipped.
            StatNotifyRespInfo alarmResult = protocolBaseResp as StatNotifyRespInfo;
            if (null == alarmResult)
            {
                return;
            }
            lock (eventList)
            {
                // The color is set on the body before the post, so the UI-side DispatcherEventList
                // receives a body whose color is already filled in. The lock covers only this step
                // and the post; the delegate itself runs later.
                alarmResult.body.eventpropertycolor = GetEventTypePropertyColor(alarmResult.body.eventproperty);
                dgEvent.Dispatcher.BeginInvoke(dispatcherEventListDelegate, alarmResult.body);
            }
        }

        /// <summary>
        /// Loaded lazily on first read: the dictionary entries whose bindcode equals
        /// "eventproperty", ignoring case through ToLower, are cached in _eventPropertys. If the
        /// global data service cannot be resolved, nothing is cached and the next read tries again.
        /// </summary>
        private List<GetDictionaryRespInfo.GetDictionaryRespBody> eventPropertys
        {
            get
            {
                if (_eventPropertys == null)
                {
                    IGlobalDataService gds = container.GetService(typeof(IGlobalDataService)) as IGlobalDataService;
                    if (null != gds)
                    {
                        GetDictionaryRespInfo obj = gds.GetGlobalData(GlobalDataEnum.Dictionary) as GetDictionaryRespInfo;
                        _eventPropertys = obj.body.FindAll(d => d.bindcode.ToLower() == "eventproperty");
                    }
                }
                return _eventPropertys;
            }
        }

        /// <summary>
        /// Finds the dictionary entry whose datamember is the number as text, so 3 matches "3", and
        /// returns its c2 value. It returns an empty string when no entry matches.
        /// </summary>
        private string GetEventTypePropertyColor(int eventtype)
        {
            String color = string.Empty;
            GetDictionaryRespInfo.GetDictionaryRespBody etp = eventPropertys.Find(x => x.datamember == eventtype.ToString());
            if (etp != null)
            {
                color = etp.c2;
            }
            return color;
        }

        /// <summary>
        /// Property numbers 0 through 8 inclusive get the localized alarm title; any other value,
        /// including negatives, gets the removed text. This is the same range that
        /// AddActiveAlarmInfo accepts as an active alarm.
        /// </summary>
        private string GetEventStatus(int eventtype)
        {
            String eventstatus = string.Empty;
            //异常
            if (eventtype >= 0 && eventtype <= 8)
            {
                eventstatus = Utils.Localize("ui.mainwindow.tabitem.title.alarm");
            }
            else
            {
                eventstatus = Utils.Localize("ui.map.handleAlarm.removed");
            }

            return eventstatus;
        }

        private void InitAlarmEventPropertyNoList()
        {
            // Splitting "1,2,5" yields three entries. Convert.ToInt32 throws FormatException for a
            // blank or non-numeric entry, and the values are appended to whatever the list already
            // holds.
            string[] alarmEventPropertyNoListString = System.Configuration.ConfigurationManager.AppSettings["AlarmEventPropertyNoList"].Split(',');

            foreach (string alarmEventPropertyNoString in alarmEventPropertyNoListString)
            {
                alarmEventPropertyNoList.Add(Convert.ToInt32(alarmEventPropertyNoString));
            }
        }

        /// <summary>
        /// Only rs_stat_notify bodies with eventproperty from 0 through 8 become active alarms: a
        /// negative value returns before the lock, and 9 or more returns inside it. For example, 8
        /// is posted and 9 is ignored.
        /// </summary>
        private void AddActiveAlarmInfo(ProtocolBase protocolBaseResp, string responseMessage)
        {
            if (!globalDataService.IsValid())
            {
                return;
            }

            if (protocolBaseResp.head.fc == "rs_stat_notify")
            {
                StatNotifyRespInfo alarmResult = protocolBaseResp as StatNotifyRespInfo;

                if (null == alarmResult)
                {
                    return;
                }

                if (alarmResult.body.eventproperty < 0)
                {
                    return;
                }

                lock (globalDataService.GetActiveAlarmList())
                {
                    if (9 <= alarmResult.body.eventproperty)
                    {
                        return;
                    }
                    // ResultData keeps the raw response text next to the parsed fields.
                    EventInfo eventinfo = new EventInfo();

                    eventinfo.RealNodeAddr = alarmResult.body.addr;
                    eventinfo.EventNo = alarmResult.body.eventno;
                    eventinfo.EventDescr = alarmResult.body.eventdescr;
                    eventinfo.EventValue = alarmResult.body.value;
                    eventinfo.NotifyTime = alarmResult.body.time;
                    eventinfo.EventTypeNo = alarmResult.body.type;
                    eventinfo.EventTypeColorValue = GetEventTypePropertyColor(alarmResult.body.eventproperty);
                    eventinfo.EventLevelNo = alarmResult.body.level;

                    //设备
                    eventinfo.MachineID = alarmResult.body.macid;
                    eventinfo.MachineName = alarmResult.body.macname;
                    eventinfo.MachineTypeName = alarmResult.body.mactypename;
                    eventinfo.RealNodeName = alarmResult.body.rnname;
                    eventinfo.RealNodeChannel = alarmResult.body.rnchannel;
                    eventinfo.RealNodeInOut = alarmResult.body.rninout;
                    eventinfo.RealNodePrecision = alarmResult.body.rnprecision;

                    eventinfo.RealNodeIOTypeNo = alarmResult.body.rniotypeno;
                    eventinfo.RealNodeIOTypeDescr = alarmResult.body.rniotypedescr;

                    eventinfo.ResultData = responseMessage;
                    eventinfo.EventTypeDescr = alarmResult.body.typedescr;
                    eventinfo.EventTypeProperty = alarmResult.body.eventproperty;

                    //事件状态
                    eventinfo.EventStatus = GetEventStatus(alarmResult.body.eventproperty);

                    //设备描述
                    eventinfo.sname = alarmResult.body.sname;


                    // A group name is resolved only when the machine name is non-empty and a
                    // global machine has that exact name; otherwise GroupName keeps its default.
                    if (!string.IsNullOrEmpty(eventinfo.MachineName)
                        && globalDataService.GetGlobalDataMachineList().FirstOrDefault(x => x.name == eventinfo.MachineName) != null)
                    {
                        eventinfo.GroupName = GetGroupNameByAddr(eventinfo.RealNodeAddr);
                    }
                    // Both posts go to the window's dispatcher at the same priority, so the count
                    // delegate runs after the row delegate.
                    dgActiveAlarm.Dispatcher.BeginInvoke(dispatcherActiveAlarmListDelegate, eventinfo);
                    txtActiveAlarm.Dispatcher.BeginInvoke(dispatcherActiveAlarmCountDelegate);
                }
            }
        }

        /// <summary>
        /// An empty active-alarm list stops the event-link storyboard, and any other count starts
        /// it.
        /// </summary>
        private void ShowEventLinkMonitorPlugin()
        {
            if (globalDataService.GetActiveAlarmList().Count == 0)
            {
                this.StopEventLinkStoryboard();
            }
            else
            {
                this.BeginEventLinkStoryboard();
            }
        }

        /// <summary>
        /// Runs only when the network service exists and is open. It sends a blocking request with
        /// a 10000 timeout and, on success, merges each returned alarm into the shared list. An
        /// alarm whose addr matches an existing row updates that row in place; any other alarm is
        /// inserted at the top.
        /// </summary>
        private void GetActiveAlarm()
        {
            INetworkService ins = container.GetService(typeof(INetworkService)) as INetworkService;
            if (ins != null && ins.IsOpen)
            {
                GetAlarmActiveReqInfo getAlarmActiveReqInfo = new GetAlarmActiveReqInfo();
                getAlarmActiveReqInfo.head.desc = Utils.Localize("mesage.mainwindow.getactivealarm");
                GetAlarmActiveRespInfo getAlarmActiveRespInfo = null;
                ClientSyncMessageStatCode statCode = ins.Send<GetAlarmActiveReqInfo, GetAlarmActiveRespInfo>(getAlarmActiveReqInfo, ref getAlarmActiveRespInfo, 10000);
                //请求成功
                if (statCode == ClientSyncMessageStatCode.__ClientSyncMessageSuccess
                    && getAlarmActiveRespInfo.head.stat == (int)StatEnum.Success && null != getAlarmActiveRespInfo && null != getAlarmActiveRespInfo.body
                    && null != getAlarmActiveRespInfo.body.alarmactives)
                {
                    // Invoke blocks the caller until the whole merge has run on the UI thread, so
                    // the count update at the end sees the merged list.
                    this.dgActiveAlarm.Dispatcher.Invoke(new Action(delegate
                    {
                        foreach (var alarm in getAlarmActiveRespInfo.body.alarmactives)
                        {
                            //在当前的活动事件列表中
                            IEventInfo eventInfo = globalDataService.GetActiveAlarmList().FirstOrDefault(x=>x.RealNodeAddr.Equals(alarm.addr));
                            if (null != eventInfo)
                            {
                                eventInfo.EventNo = alarm.eventno;
                                eventInfo.EventDescr = alarm.eventdescr;
                                eventInfo.EventValue = alarm.eventvalue;
                                // ".000" is appended to the server's eventtime text for both
                                // updated and new rows.
                                eventInfo.NotifyTime = string.Format("{0}.000", alarm.eventtime);
                                eventInfo.EventTypeColorValue = GetEventTypePropertyColor(alarm.eventtype);
                                eventInfo.EventLevelNo = alarm.eventlevel;
                                // 设备描述
                                eventInfo.sname = alarm.sname;
                                eventInfo.RealNodeName = alarm.rnname;
                                eventInfo.MachineName = alarm.macname;
                                eventInfo.EventTypeDescr = alarm.eventtypedescr;

                                //事件状态
                                eventInfo.EventStatus = GetEventStatus(alarm.eventtype);

                                if (!string.IsNullOrEmpty(alarm.macname)
                                    && globalDataService.GetGlobalDataMachineList().FirstOrDefault(x => x.name == alarm.macname) != null)
                                {
                                    eventInfo.GroupName = GetGroupNameByAddr(alarm.addr);
                                }
                            }
                            //当前的活动事件列表中没有的话
                            else {
                                EventInfo newInfo = new EventInfo();
                                newInfo.RealNodeAddr = alarm.addr;
                                newInfo.EventNo = alarm.eventno;
                                newInfo.EventDescr = alarm.eventdescr;
                                newInfo.EventValue = alarm.eventvalue;
                                newInfo.NotifyTime = string.Format("{0}.000", alarm.eventtime);
                                newInfo.EventTypeColorValue = GetEventTypePropertyColor(alarm.eventtype);
                                newInfo.EventLevelNo = alarm.eventlevel;
                                // 设备描述
                                newInfo.sname = alarm.sname;
                                newInfo.RealNodeName = alarm.rnname;
                                newInfo.MachineName = alarm.macname;
                                newInfo.EventTypeDescr = alarm.eventtypedescr;

                                //事件状态
                                newInfo.EventStatus = GetEventStatus(alarm.eventtype);

                                     // Unlike the update branch and AddActiveAlarmInfo, a new row
                                     // here gets a group name from its address without the
                                     // machine-name check.
                                     newInfo.GroupName = GetGroupNameByAddr(alarm.addr);
                                // A new alarm goes on top, and the list is trimmed from the bottom
                                // to maxCommonEventRowCount. With a cap of 500, a 501st row drops
                                // the oldest one.
                                lock (globalDataService.GetActiveAlarmList())
                                {
                                    globalDataService.GetActiveAlarmList().Insert(0, newInfo);
                                    if (globalDataService.GetActiveAlarmList().Count > maxCommonEventRowCount)
                                    {
                                        globalDataService.GetActiveAlarmList().Remove(globalDataService.GetActiveAlarmList().Last());
                                    }
                                }
                            }

                        }
                        return;
                    }), null);

                    // Posted only after Invoke has returned, so the count reflects the finished
                    // merge.
                    this.txtActiveAlarm.Dispatcher.BeginInvoke(dispatcherActiveAlarmCountDelegate);
                }
            }
        }
    }
}
