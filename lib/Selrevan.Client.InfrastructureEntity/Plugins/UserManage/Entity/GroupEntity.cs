namespace Selrevan.Client.Plugins.UserManage.Entity
{
    /// <summary>
    /// A station or device group of the group tree.
    /// </summary>
    public class GroupEntity
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string ParentID { get; set; }

        public int Level { get; set; }

        public int Type { get; set; }
    }
}
