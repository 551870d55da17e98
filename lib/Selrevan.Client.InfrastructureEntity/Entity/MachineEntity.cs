namespace Selrevan.Client.InfrastructureEntity.Entity
{
    /// <summary>
    /// A machine of the cached machine list.
    /// </summary>
    public class MachineEntity
    {
        public string id { get; set; }

        public string name { get; set; }

        public string address { get; set; }

        public int mactypeno { get; set; }

        public string groupid { get; set; }
    }
}
