namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// Local automatic linkage policies.
    /// </summary>
    public interface ILocalLinkPolicyService
    {
        void DownLocalPolicy();
    }
}
