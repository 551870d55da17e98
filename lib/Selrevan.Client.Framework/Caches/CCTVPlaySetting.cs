using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// CCTV断流设定服务 (大画面监控设定服务). Nothing in this program calls into it; it holds the container
    /// that it is built with.
    /// </summary>
    public class CCTVPlaySetting : ICCTVPlaySetting
    {
        private readonly ISelrevanContainer container;

        public CCTVPlaySetting(ISelrevanContainer container)
        {
            this.container = container;
        }
    }
}
