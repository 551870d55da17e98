using System.Resources;

[assembly: NeutralResourcesLanguage("zh-CN")]

namespace Selrevan.Client.Common.Properties
{
    /// <summary>
    /// The client's string tables: Strings.resx (zh-CN, neutral) and Strings.en-US.resx.
    /// </summary>
    public static class Strings
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("Selrevan.Client.Common.Properties.Strings", typeof(Strings).Assembly);

        public static ResourceManager ResourceManager
        {
            get { return resourceManager; }
        }
    }
}
