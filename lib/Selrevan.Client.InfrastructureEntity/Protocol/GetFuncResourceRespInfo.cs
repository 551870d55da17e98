using System.Collections.Generic;

namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Function rights reply: the operator's rights per resource code.
    /// </summary>
    public class GetFuncResourceRespInfo : ProtocolBase
    {
        public GetFuncResourceRespInfo()
        {
            body = new List<GetFuncResourceRespBody>();
        }

        public List<GetFuncResourceRespBody> body { get; set; }

        public class GetFuncResourceRespBody
        {
            public string rescode { get; set; }

            /// <summary>
            /// Right bits (1: shown, 32: may open).
            /// </summary>
            public int priv { get; set; }
        }
    }
}
