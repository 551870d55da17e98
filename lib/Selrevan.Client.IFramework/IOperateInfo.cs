namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// An entry of the operation log.
    /// </summary>
    public interface IOperateInfo
    {
        string FuncName { get; }

        ServerMessageStatCode SrvStatCode { get; }
    }
}
