/*
 * Defines the machine query for a group or station and its reply. The request's constructor sets
 * the function code and direction and creates body and cond, so callers only assign filter fields.
 * Unset strings stay null. The reply starts with an empty machines list. Each machine carries ids
 * and names for itself, its station, its type, its parent and its group, plus a priv value kept as
 * text.
 */
using System.Collections.Generic;

namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Request for the machines of a group or station (getmachine_req).
    /// </summary>
    public class GetMachineReqInfo : ProtocolBase
    {
        public GetMachineReqInfo()
        {
            head.fc = "getmachine_req";
            head.type = Protocol_Type.plat2svr;
            body = new GetMachineReqBody();
            body.cond = new GetMachineReqCond();
        }

        public GetMachineReqBody body { get; set; }

        public class GetMachineReqBody
        {
            public GetMachineReqCond cond { get; set; }
        }

        public class GetMachineReqCond
        {
            public string id { get; set; }

            public string name { get; set; }

            public string addr { get; set; }

            public string sn { get; set; }

            public string staid { get; set; }

            public string groupid { get; set; }

            /// <summary>
            /// The type as an id in text. The exclusion filter below uses machine type numbers
            /// instead, the same kind of value as MachineEntity.mactypeno.
            /// </summary>
            public string machinetypeid { get; set; }

            /// <summary>
            /// Comma-separated machine type numbers to leave out.
            /// </summary>
            public string mactypenofilter { get; set; }
        }
    }

    /// <summary>
    /// Machines reply (getmachine_resp).
    /// </summary>
    public class GetMachineRespInfo : ProtocolBase
    {
        public GetMachineRespInfo()
        {
            body = new GetMachineRespBody();
        }

        public GetMachineRespBody body { get; set; }

        public class GetMachineRespBody
        {
            public GetMachineRespBody()
            {
                machines = new List<GetMachine>();
            }

            public List<GetMachine> machines { get; set; }
        }

        /// <summary>
        /// This row has more fields than MachineEntity of the cached list, and it keeps the type as
        /// mactypeid text rather than a mactypeno number.
        /// </summary>
        public class GetMachine
        {
            public string id { get; set; }

            public string name { get; set; }

            public string addr { get; set; }

            public string sn { get; set; }

            public string staid { get; set; }

            public string satname { get; set; }

            public string mactypeid { get; set; }

            public string mactypename { get; set; }

            public string pid { get; set; }

            public string pname { get; set; }

            public string gid { get; set; }

            public string gname { get; set; }

            /// <summary>
            /// A string here, while GetFuncResourceRespBody.priv is an int of right bits, so the
            /// two cannot be compared without conversion.
            /// </summary>
            public string priv { get; set; }
        }
    }
}
