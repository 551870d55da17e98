// Stand-in for the center server, which is not part of this project: the events it is told to push
// (rs_stat_notify) and getalarmactive_req answered from those events.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Stubs
{
    public partial class CenterServer
    {
        private readonly List<PushedEvent> pushedEvents = new List<PushedEvent>();
        private int lastEventNo;

        private void AddEventsHandlers()
        {
            handlers.Add("getalarmactive_req", GetAlarmActive);
        }

        /// <summary>
        /// Pushes an rs_stat_notify to every connected client, filled from the machine with that address
        /// (or whose address the realnode address "machine#node" starts with), and keeps it for the
        /// active alarms. Returns the number of clients it was sent to.
        /// </summary>
        public int Notify(string addr, int eventproperty, int level, string text)
        {
            JObject machine = Rows("machines").FirstOrDefault(row => addr == (string)row["address"] || addr.StartsWith((string)row["address"] + "#"));
            PushedEvent pushed = new PushedEvent();
            pushed.Time = DateTime.Now;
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
        /// One pushed event: its body and when it was pushed.
        /// </summary>
        private class PushedEvent
        {
            public StatNotifyRespInfo.StatNotifyRespBody Body;

            public DateTime Time;
        }
    }
}
