using System;
using System.Collections.Generic;

namespace Selrevan.Client.Plat.Entity
{
    internal class IOTypeEntity
    {
        public string Id { get; set; }

        public string Descr { get; set; }

        public string ResourceId { get; set; }

    }

    internal class RealnodeEntity
    {
        /// <summary>
        /// Int32.MinValue marks a time-description number that has not been set, since zero could
        /// be a real value.
        /// </summary>
        private int timedurtypeno = Int32.MinValue;
        /// <summary>
        /// Starts empty rather than null so readers can compare or display the last value before
        /// any event arrives.
        /// </summary>
        private string lastEventValue = string.Empty;
        /// <summary>
        /// Int32.MinValue marks an alarm type that has not been assigned yet.
        /// </summary>
        private int alarmtype = Int32.MinValue;
        public string id { get; set; }

        /// <summary>
        /// 机器ID
        /// </summary>
        public string machineid { get; set; }

        public string macname { get; set; }
        /// <summary>
        /// 通道号
        /// </summary>
        public int channel { get; set; }

        /// <summary>
        /// 寻址码
        /// </summary>
        public string addr { get; set; }

        /// <summary>
        /// 告警类型ID
        /// </summary>
        public string iotypeid { get; set; }

        /// <summary>
        /// 告警类型描述
        /// </summary>
        public string iotypedesc { get; set; }

        /// <summary>
        /// 实时点名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 告警状态类型ID
        /// </summary>
        public string defiotypeid { get; set; }

        /// <summary>
        /// 告警状态类型描述
        /// </summary>
        public string defiotypedesc { get; set; }

        /// <summary>
        /// 时间描述ID
        /// </summary>
        public string timedurtypeid { get; set; }

        /// <summary>
        /// 时间描述名称
        /// </summary>
        public string timedurtypename { get; set; }

        /// <summary>
        /// 时间描述编号
        /// </summary>
        public int TimeDurTypeNo
        {
            get { return timedurtypeno; }
            set { timedurtypeno = value; }
        }

        /// <summary>
        /// 实时点访问类型列表
        /// </summary>
        public List<IOTypeEntity> IoTypeList { get; set; }

        /// <summary>
        /// 实时点最后值
        /// </summary>
        public string LastEventValue
        {
            get { return lastEventValue; }
            set { lastEventValue = value; }
        }
        /// <summary>
        /// 实时点标记ID
        /// </summary>
        public string rnid { get; set; }

        /// <summary>
        /// 告警类型
        /// </summary>
        public int AlarmType
        {
            get { return alarmtype; }
            set { alarmtype = value; }
        }

        /// <summary>
        /// 告警状态
        /// </summary>
        public int alarmnodestatus { get; set; }

        /// <summary>
        /// 维护责任人ID
        /// </summary>
        public string supervisorid { get; set; }

        /// <summary>
        /// 维护责任人姓名
        /// </summary>
        public string supervisorname { get; set; }

        /// <summary>
        /// 维修责任人ID
        /// </summary>
        public string servicemanid { get; set; }

        /// <summary>
        /// 维修责任人姓名
        /// </summary>
        public string servicemanname { get; set; }

        /// <summary>
        /// 分组ID
        /// </summary>
        public string ugid { get; set; }

        /// <summary>
        /// 分组名 称
        /// </summary>
        public string ugname { get; set; }

        /// <summary>
        /// 告警处理过程
        /// </summary>
        public string alarmperprocess { get; set; }

        /// <summary>
        /// 声音告警提示次数
        /// </summary>
        public int voicetimes { get; set; }

        /// <summary>
        /// 声音告警提示语音内容
        /// </summary>
        public string voicetext { get; set; }

        /// <summary>
        /// 预案ID
        /// </summary>
        public string policyid { get; set; }

        /// <summary>
        /// 预案名称
        /// </summary>
        public string policyname { get; set; }

    }

    internal class UserEventfilterLocalConfigEntity
    {
        /// <summary>
        /// Minus one in level and type, and a null machine list, stand for a filter that has not
        /// been set.
        /// </summary>
        public UserEventfilterLocalConfigEntity()
        {
            eventlevel = -1;
            eventtype = -1;
            localmachines = null;
        }
        /// <summary>
        /// 报警等级
        /// </summary>
        public int eventlevel { get; set; }

        /// <summary>
        /// 报警类型
        /// </summary>
        public int eventtype { get; set; }

        /// <summary>
        /// 监控机器列表
        /// </summary>
        public List<MachineEntity> localmachines { get; set; }
    }

    public class PlayBackEntity
    {
        /// <summary>
        /// Strings start empty and the list starts with no entries, so a new request can be read or
        /// appended to without null checks.
        /// </summary>
        public PlayBackEntity()
        {
            this.operate = string.Empty;
            this.title = string.Empty;
            this.camerauuid = string.Empty;
            this.pbtimelist = new List<string>();
        }

        public string operate { get; set; }

        public string title { get; set; }

        public string camerauuid { get; set; }

        public List<string> pbtimelist { get; set; }
    }
}
