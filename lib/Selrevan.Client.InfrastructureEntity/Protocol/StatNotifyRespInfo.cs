namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Event pushed by the server (rs_stat_notify).
    /// </summary>
    public class StatNotifyRespInfo : ProtocolBase
    {
        public StatNotifyRespInfo()
        {
            body = new StatNotifyRespBody();
        }

        public StatNotifyRespBody body { get; set; }

        public class StatNotifyRespBody
        {
            public string addr { get; set; }

            public int eventno { get; set; }

            public string eventdescr { get; set; }

            public string value { get; set; }

            public string time { get; set; }

            public int type { get; set; }

            public string typedescr { get; set; }

            public int level { get; set; }

            public int eventproperty { get; set; }

            public string eventpropertycolor { get; set; }

            public string macid { get; set; }

            public string macname { get; set; }

            public string mactypename { get; set; }

            public string rnname { get; set; }

            public int rnchannel { get; set; }

            public int rninout { get; set; }

            public int rnprecision { get; set; }

            public int rniotypeno { get; set; }

            public string rniotypedescr { get; set; }

            public string sname { get; set; }
        }
    }
}
