/*
 * Data holder for one operation-log row, exposed through IOperateInfo; it pairs the server status
 * code with a separate integer error code and a notify status.
 */
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework.Entity
{
    /// <summary>
    /// 操作信息: one row of the operation log.
    /// </summary>
    public class OperateInfo : IOperateInfo
    {
        public string FuncName { get; set; }

        public string ModuleName { get; set; }

        public string OperateDescr { get; set; }

        /// <summary>
        /// The date is kept as text; nothing here parses or formats it.
        /// </summary>
        public string OperDate { get; set; }

        public ServerMessageStatCode SrvStatCode { get; set; }

        public int BizErrorCode { get; set; }

        public NotifyMessageStatus Status { get; set; }
    }
}
