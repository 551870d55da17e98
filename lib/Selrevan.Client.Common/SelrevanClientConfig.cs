using Xceed.Wpf.AvalonDock.Themes;

namespace Selrevan.Client.Common
{
    /// <summary>
    /// Client-wide settings of the running program (the docking theme in use).
    /// </summary>
    public sealed class SelrevanClientConfig
    {
        private static readonly SelrevanClientConfig instance = new SelrevanClientConfig();

        private SelrevanClientConfig()
        {
        }

        public static SelrevanClientConfig Instance
        {
            get { return instance; }
        }

        public Theme Theme { get; set; }
    }
}
