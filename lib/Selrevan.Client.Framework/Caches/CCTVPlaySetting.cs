using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// CCTV断流设定服务 (大画面监控设定服务). Nothing in this program calls into it.
    /// </summary>
    public class CCTVPlaySetting : ICCTVPlaySetting
    {
        public CCTVPlaySetting(ISelrevanContainer container)
        {
        }
    }
}
