/*
 * Plain data holder for one event or alarm row, exposed through IEventInfo; every member is an
 * auto-property with no logic, filled and read by other code.
 */
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework.Entity
{
    /// <summary>
    /// 事件信息: one row of the event and active-alarm grids.
    /// </summary>
    public class EventInfo : IEventInfo
    {
        public string RealNodeAddr { get; set; }

        public string RealNodeName { get; set; }

        /// <summary>
        /// Channel, direction, precision and IO type are kept as raw integers; this class does no
        /// lookup or validation.
        /// </summary>
        public int RealNodeChannel { get; set; }

        public int RealNodeInOut { get; set; }

        public int RealNodePrecision { get; set; }

        public int RealNodeIOTypeNo { get; set; }

        public string RealNodeIOTypeDescr { get; set; }

        public int EventNo { get; set; }

        public string EventDescr { get; set; }

        public string EventValue { get; set; }

        /// <summary>
        /// NotifyTime is held as text, so no date parsing or time-zone handling happens here.
        /// </summary>
        public string NotifyTime { get; set; }

        public int EventTypeNo { get; set; }

        public int EventTypeProperty { get; set; }

        public string EventTypeColorValue { get; set; }

        public string EventTypeDescr { get; set; }

        public int EventLevelNo { get; set; }

        public string EventStatus { get; set; }

        public string MachineID { get; set; }

        public string MachineName { get; set; }

        public string MachineTypeName { get; set; }

        public string sname { get; set; }

        public string GroupName { get; set; }

        public string ResultData { get; set; }
    }
}
