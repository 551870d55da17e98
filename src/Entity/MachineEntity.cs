namespace Selrevan.Client.Plat.Entity
{
    /// <summary>
    /// A machine chosen in the device filter of the event list; saved with the user's event filter.
    /// </summary>
    public class MachineEntity
    {
        public string Id { get; set; }

        public string StationId { get; set; }

        public string StationName { get; set; }

        public string TypeId { get; set; }

        public string TypeName { get; set; }

        /// <summary>
        /// 寻址码
        /// </summary>
        public string Address { get; set; }

        public string SN { get; set; }

        public string ParentId { get; set; }

        public string ParentName { get; set; }

        public string GroupId { get; set; }

        public string GroupName { get; set; }

        public string Priv { get; set; }

        public string Name { get; set; }
    }
}
