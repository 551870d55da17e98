/*
 * Defines the event log query and its reply. The request's constructor sets the head's function
 * code and direction. It also creates the body with empty condition and paging objects, so callers
 * only assign fields before sending. The reply's constructor gives a new instance an empty
 * ioeventlogs list rather than null.
 */
using System.Collections.Generic;

namespace Selrevan.Client.InfrastructureEntity.Protocol.Analysis
{
    /// <summary>
    /// Request for the event log (getioeventlog_req). Empty strings and Int32.MinValue mean "any".
    /// </summary>
    public class GetIoEventLogReqInfo : ProtocolBase
    {
        public GetIoEventLogReqInfo()
        {
            head.fc = "getioeventlog_req";
            head.type = Protocol_Type.plat2svr;
            body = new GetIoEventLogReqBody();
            body.cond = new GetIoEventLogReqCond();
            body.page = new GetIoEventLogReqPage();
        }

        public GetIoEventLogReqBody body { get; set; }

        public class GetIoEventLogReqBody
        {
            public GetIoEventLogReqCond cond { get; set; }

            public GetIoEventLogReqPage page { get; set; }
        }

        public class GetIoEventLogReqCond
        {
            public string id { get; set; }

            public string starttime { get; set; }

            public string endtime { get; set; }

            /// <summary>
            /// The int fields of a new condition start at 0, not Int32.MinValue. A caller who wants
            /// "any" must set that value on each of them. The string fields start as null, not as
            /// empty strings.
            /// </summary>
            public int mactypeno { get; set; }

            public int iotypeno { get; set; }

            public int eventno { get; set; }

            public int status { get; set; }

            public int eventlevel { get; set; }

            public int eventtype { get; set; }

            public string eventvalue { get; set; }

            public string rnaddr { get; set; }

            public string rnname { get; set; }

            public string macaddr { get; set; }

            public string macname { get; set; }
        }

        public class GetIoEventLogReqPage
        {
            /// <summary>
            /// Both start at 0 on a new request; the caller sets the page to fetch and its size.
            /// </summary>
            public int pgindex { get; set; }

            public int pgsize { get; set; }
        }
    }

    /// <summary>
    /// Event log reply (getioeventlog_resp).
    /// </summary>
    public class GetIoEventLogRespInfo : ProtocolBase
    {
        public GetIoEventLogRespInfo()
        {
            body = new GetIoEventLogRespBody();
        }

        public GetIoEventLogRespBody body { get; set; }

        public class GetIoEventLogRespBody
        {
            public GetIoEventLogRespBody()
            {
                ioeventlogs = new List<GetIoEventLog>();
            }

            public List<GetIoEventLog> ioeventlogs { get; set; }
        }

        /// <summary>
        /// Only id is declared, so only id is read into this type from each returned entry.
        /// </summary>
        public class GetIoEventLog
        {
            public string id { get; set; }
        }
    }
}
