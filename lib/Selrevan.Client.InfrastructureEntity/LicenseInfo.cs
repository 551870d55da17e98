using System.Collections.Generic;

namespace Selrevan.Client.InfrastructureEntity
{
    /// <summary>
    /// Licence state sent with the login reply (mode 0 means valid).
    /// </summary>
    public class LicenseInfo
    {
        public LicenseInfo()
        {
            modules = new List<string>();
        }

        public int mode { get; set; }

        public string etime { get; set; }

        public string name { get; set; }

        public List<string> modules { get; set; }
    }
}
