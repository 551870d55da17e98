// Stand-in for the center server, which is not part of this project: the events it is told to push
// (rs_stat_notify), getalarmactive_req and getioeventlog_req answered from those events.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity.Protocol;
using Selrevan.Client.InfrastructureEntity.Protocol.Analysis;

namespace Selrevan.Client.Stubs
{
    public partial class CenterServer
    {
        private readonly List<PushedEvent> pushedEvents = new List<PushedEvent>();
        private int lastEventNo;

        private void AddEventsHandlers()
        {
            handlers.Add("getalarmactive_req", GetAlarmActive);
            handlers.Add("getioeventlog_req", GetIoEventLog);
        }

        /// <summary>
        /// Pushes an rs_stat_notify to every connected client, filled from the machine with that address
        /// (or whose address the realnode address "machine#node" starts with), and keeps it for the
        /// active alarms and the event log. Returns the number of clients it was sent to.
        /// </summary>
        public int Notify(string addr, int eventproperty, int level, string text)
        {
            JObject machine = Rows("machines").FirstOrDefault(row => addr == (string)row["address"] || addr.StartsWith((string)row["address"] + "#"));
            PushedEvent pushed = new PushedEvent();
            pushed.Time = DateTime.Now;
            pushed.Machine = machine;
            StatNotifyRespInfo notify = new StatNotifyRespInfo();
            notify.head.fc = "rs_stat_notify";
            notify.head.type = ProtocolBase.Protocol_Type.StatNotify;
            notify.head.time = pushed.Time.ToString("yyyy-MM-dd HH:mm:ss.fff");
            notify.head.desc = text;
            pushed.Body = notify.body;
            pushed.Body.addr = addr;
            pushed.Body.eventdescr = text;
            pushed.Body.value = "";
            pushed.Body.time = notify.head.time;
            pushed.Body.type = eventproperty;
            pushed.Body.eventproperty = eventproperty;
            pushed.Body.level = level;
            pushed.Body.rnname = text;
            pushed.Body.sname = "";
            if (machine != null)
            {
                pushed.Body.macid = (string)machine["id"];
                pushed.Body.macname = (string)machine["name"];
                pushed.Body.mactypename = (string)machine["mactypename"];
                pushed.Body.sname = (string)machine["descr"] ?? "";
            }
            lock (sync)
            {
                lastEventNo++;
                pushed.Body.eventno = lastEventNo;
                pushedEvents.Add(pushed);
            }
            int receivers = Broadcast(JsonConvert.SerializeObject(notify));
            WriteLog(string.Format("event {0} at {1} ({2}) pushed to {3} client(s)", pushed.Body.eventno, addr, machine == null ? "no such machine" : pushed.Body.macname, receivers));
            return receivers;
        }

        /// <summary>
        /// Active alarms: for each address its latest pushed event, when that event's property is an
        /// alarm one (0 to 8, as the client counts them); a later event of another property clears it.
        /// </summary>
        private ProtocolBase GetAlarmActive(ClientConnection connection, JObject request)
        {
            List<PushedEvent> latest;
            lock (sync)
            {
                latest = pushedEvents.GroupBy(pushed => pushed.Body.addr).Select(events => events.Last()).ToList();
            }
            GetAlarmActiveRespInfo reply = new GetAlarmActiveRespInfo();
            foreach (PushedEvent pushed in latest.Where(pushed => pushed.Body.eventproperty >= 0 && pushed.Body.eventproperty <= 8))
            {
                GetAlarmActiveRespInfo.GetAlarmActive alarm = new GetAlarmActiveRespInfo.GetAlarmActive();
                alarm.addr = pushed.Body.addr;
                alarm.eventno = pushed.Body.eventno;
                alarm.eventdescr = pushed.Body.eventdescr;
                alarm.eventvalue = pushed.Body.value;
                alarm.eventtime = pushed.Time.ToString("yyyy-MM-dd HH:mm:ss");
                alarm.eventtype = pushed.Body.eventproperty;
                alarm.eventtypedescr = pushed.Body.typedescr;
                alarm.eventlevel = pushed.Body.level;
                alarm.sname = pushed.Body.sname;
                alarm.rnname = pushed.Body.rnname;
                alarm.macname = pushed.Body.macname;
                reply.body.alarmactives.Add(alarm);
            }
            return reply;
        }

        /// <summary>
        /// The pushed events, newest first, that match the cond (empty strings and Int32.MinValue match
        /// any; status is not kept for events and is not checked), one page of them.
        /// </summary>
        private ProtocolBase GetIoEventLog(ClientConnection connection, JObject request)
        {
            GetIoEventLogReqInfo.GetIoEventLogReqBody body = request.ToObject<GetIoEventLogReqInfo>().body;
            GetIoEventLogReqInfo.GetIoEventLogReqCond cond = body.cond;
            DateTime start;
            DateTime end;
            bool hasStart = DateTime.TryParse(cond.starttime, CultureInfo.CurrentCulture, DateTimeStyles.None, out start);
            bool hasEnd = DateTime.TryParse(cond.endtime, CultureInfo.CurrentCulture, DateTimeStyles.None, out end);
            List<PushedEvent> matching;
            lock (sync)
            {
                matching = pushedEvents.Where(pushed => Matches(cond.id, pushed.Body.eventno.ToString())
                    && (!hasStart || pushed.Time >= start)
                    && (!hasEnd || pushed.Time <= end)
                    && Matches(cond.mactypeno, pushed.Machine == null ? int.MinValue : ((int?)pushed.Machine["mactypeno"] ?? int.MinValue))
                    && Matches(cond.iotypeno, pushed.Body.rniotypeno)
                    && Matches(cond.eventno, pushed.Body.eventno)
                    && Matches(cond.eventlevel, pushed.Body.level)
                    && Matches(cond.eventtype, pushed.Body.eventproperty)
                    && Matches(cond.eventvalue, pushed.Body.value)
                    && Matches(cond.rnaddr, pushed.Body.addr)
                    && Matches(cond.rnname, pushed.Body.rnname)
                    && Matches(cond.macaddr, pushed.Machine == null ? null : (string)pushed.Machine["address"])
                    && Matches(cond.macname, pushed.Body.macname))
                    .Reverse()
                    .ToList();
            }
            int pageSize = body.page == null || body.page.pgsize <= 0 ? matching.Count : body.page.pgsize;
            int pageIndex = body.page == null ? 1 : Math.Max(1, body.page.pgindex);
            GetIoEventLogRespInfo reply = new GetIoEventLogRespInfo();
            foreach (PushedEvent pushed in matching.Skip((pageIndex - 1) * pageSize).Take(pageSize))
            {
                GetIoEventLogRespInfo.GetIoEventLog log = new GetIoEventLogRespInfo.GetIoEventLog();
                log.id = pushed.Body.eventno.ToString();
                reply.body.ioeventlogs.Add(log);
            }
            return reply;
        }

        private static bool Matches(int condition, int value)
        {
            return condition == int.MinValue || condition == value;
        }

        /// <summary>
        /// One pushed event: its body, when it was pushed and the machine it was filled from.
        /// </summary>
        private class PushedEvent
        {
            public StatNotifyRespInfo.StatNotifyRespBody Body;

            public DateTime Time;

            public JObject Machine;
        }
    }
}
