namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// An entry of the operation log.
    /// </summary>
    public interface IOperateInfo
    {
        string FuncName { get; }

        string ModuleName { get; }

        string OperateDescr { get; }

        string OperDate { get; }

        ServerMessageStatCode SrvStatCode { get; }

        int BizErrorCode { get; }

        NotifyMessageStatus Status { get; }
    }
}
