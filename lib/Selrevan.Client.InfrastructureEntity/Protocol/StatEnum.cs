namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Values of head.stat.
    /// </summary>
    public enum StatEnum
    {
        Success = 0,
        Failed = 1
    }
}
