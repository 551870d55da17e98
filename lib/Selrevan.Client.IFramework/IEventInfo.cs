/*
 * Every member is a read-write property, so whatever fills the alarm list sets each field
 * directly. Event number and level are integers, while the time, value, colour and names stay as
 * text exactly as set.
 */
namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// An event or active alarm shown in the alarm list.
    /// </summary>
    public interface IEventInfo
    {
        string RealNodeAddr { get; set; }

        string RealNodeName { get; set; }

        int EventNo { get; set; }

        string EventDescr { get; set; }

        string EventValue { get; set; }

        string NotifyTime { get; set; }

        string EventTypeColorValue { get; set; }

        int EventLevelNo { get; set; }

        string EventTypeDescr { get; set; }

        string EventStatus { get; set; }

        string MachineName { get; set; }

        string sname { get; set; }

        string GroupName { get; set; }
    }
}
