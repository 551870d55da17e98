using Selrevan.Client.IFramework;
using Selrevan.Client.InfrastructureEntity.Protocol;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// 本地自动联动处理服务: downloads the local link policy from the center server and keeps it.
    /// </summary>
    public class LocalLinkPolicyService : ILocalLinkPolicyService
    {
        private const int RequestTimeout = 10000;
        private readonly ISelrevanContainer container;

        public LocalLinkPolicyService(ISelrevanContainer container)
        {
            this.container = container;
        }

        /// <summary>
        /// The policy as the server sent it, or null before DownLocalPolicy succeeds.
        /// </summary>
        public GetCacheDataRespInfo Policy { get; private set; }

        public void DownLocalPolicy()
        {
            INetworkService network = container.GetService(typeof(INetworkService)) as INetworkService;
            GetCacheDataReqInfo request = new GetCacheDataReqInfo();
            request.body.cond.datatype = "LocalLinkPolicy";
            GetCacheDataRespInfo response = null;
            if (network != null
                && network.Send<GetCacheDataReqInfo, GetCacheDataRespInfo>(request, ref response, RequestTimeout) == ClientSyncMessageStatCode.__ClientSyncMessageSuccess
                && response.head.stat == (int)StatEnum.Success)
            {
                Policy = response;
            }
        }
    }
}
