using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Plat.Entity
{
    /// <summary>
    /// A row of the event list: the pushed event plus the name of its machine's group.
    /// </summary>
    public class StatNotifyRespBodyWithGroupName : StatNotifyRespInfo.StatNotifyRespBody
    {
        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Copies every field of the event and the group name into this row, and returns this row.
        /// </summary>
        public StatNotifyRespBodyWithGroupName Add(StatNotifyRespInfo.StatNotifyRespBody body, string groupName)
        {
            addr = body.addr;
            eventno = body.eventno;
            eventdescr = body.eventdescr;
            value = body.value;
            time = body.time;
            type = body.type;
            typedescr = body.typedescr;
            level = body.level;
            eventproperty = body.eventproperty;
            eventpropertycolor = body.eventpropertycolor;
            macid = body.macid;
            macname = body.macname;
            mactypename = body.mactypename;
            rnname = body.rnname;
            rnchannel = body.rnchannel;
            rninout = body.rninout;
            rnprecision = body.rnprecision;
            rniotypeno = body.rniotypeno;
            rniotypedescr = body.rniotypedescr;
            sname = body.sname;
            GroupName = groupName;
            return this;
        }
    }
}
