/*
 * Defines the active alarm query and its reply. The request has no body: only the head's function
 * code and direction are set, so it carries no condition. The reply starts with an empty
 * alarmactives list. Each entry gives one alarm's address, event number, description, value, time,
 * type, level and names.
 */
using System.Collections.Generic;

namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Request for the active alarms (getalarmactive_req).
    /// </summary>
    public class GetAlarmActiveReqInfo : ProtocolBase
    {
        public GetAlarmActiveReqInfo()
        {
            head.fc = "getalarmactive_req";
            head.type = Protocol_Type.plat2svr;
        }
    }

    /// <summary>
    /// Active alarms reply (getalarmactive_resp).
    /// </summary>
    public class GetAlarmActiveRespInfo : ProtocolBase
    {
        public GetAlarmActiveRespInfo()
        {
            body = new GetAlarmActiveRespBody();
        }

        public GetAlarmActiveRespBody body { get; set; }

        public class GetAlarmActiveRespBody
        {
            public GetAlarmActiveRespBody()
            {
                alarmactives = new List<GetAlarmActive>();
            }

            public List<GetAlarmActive> alarmactives { get; set; }
        }

        public class GetAlarmActive
        {
            public string addr { get; set; }

            public int eventno { get; set; }

            public string eventdescr { get; set; }

            public string eventvalue { get; set; }

            /// <summary>
            /// Kept as the text the server sends; nothing here parses it into a date.
            /// </summary>
            public string eventtime { get; set; }

            public int eventtype { get; set; }

            public string eventtypedescr { get; set; }

            /// <summary>
            /// Numeric level; the type comes both as the number eventtype and as the text
            /// eventtypedescr.
            /// </summary>
            public int eventlevel { get; set; }

            public string sname { get; set; }

            public string rnname { get; set; }

            public string macname { get; set; }
        }
    }
}
