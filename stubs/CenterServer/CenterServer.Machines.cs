// Stand-in for the center server, which is not part of this project: getmachine_req, the data's machines
// filtered by the request's cond.
using System.Linq;
using Newtonsoft.Json.Linq;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Stubs
{
    public partial class CenterServer
    {
        private void AddMachinesHandlers()
        {
            handlers.Add("getmachine_req", GetMachine);
        }

        /// <summary>
        /// Machines matching every non-empty cond field: groupid, staid, id, addr, sn, machinetypeid
        /// (equal), name (contained); mactypenofilter lists machine type numbers to leave out.
        /// </summary>
        private ProtocolBase GetMachine(ClientConnection connection, JObject request)
        {
            GetMachineReqInfo.GetMachineReqCond cond = request.ToObject<GetMachineReqInfo>().body.cond;
            string[] leftOut = (cond.mactypenofilter ?? "").Split(',').Select(no => no.Trim()).Where(no => no.Length > 0).ToArray();
            GetMachineRespInfo reply = new GetMachineRespInfo();
            reply.body.machines = Rows("machines")
                .Where(machine => Matches(cond.groupid, (string)machine["groupid"])
                    && Matches(cond.staid, (string)machine["staid"])
                    && Matches(cond.id, (string)machine["id"])
                    && Matches(cond.addr, (string)machine["address"])
                    && Matches(cond.sn, (string)machine["sn"])
                    && Matches(cond.machinetypeid, (string)machine["mactypeid"])
                    && (string.IsNullOrEmpty(cond.name) || ((string)machine["name"] ?? "").Contains(cond.name))
                    && !leftOut.Contains((string)machine["mactypeno"]))
                .Select(ToGetMachine)
                .ToList();
            return reply;
        }

        private static bool Matches(string condition, string value)
        {
            return string.IsNullOrEmpty(condition) || condition == value;
        }

        private GetMachineRespInfo.GetMachine ToGetMachine(JObject machine)
        {
            JObject station = FindRow("stations", "id", (string)machine["staid"]);
            JObject group = FindRow("groups", "id", (string)machine["groupid"]);
            GetMachineRespInfo.GetMachine result = new GetMachineRespInfo.GetMachine();
            result.id = (string)machine["id"];
            result.name = (string)machine["name"];
            result.addr = (string)machine["address"];
            result.sn = (string)machine["sn"];
            result.staid = (string)machine["staid"];
            result.satname = station == null ? null : (string)station["name"];
            result.mactypeid = (string)machine["mactypeid"];
            result.mactypename = (string)machine["mactypename"];
            result.gid = (string)machine["groupid"];
            result.gname = group == null ? null : (string)group["name"];
            return result;
        }
    }
}
