/*
 * Every member is a settable property. Id through StaName mirror LoginRespBody's fields. Pwd,
 * ConnectionStaid and ConnectionStaName have no counterpart there and must be set from elsewhere.
 */
namespace Selrevan.Client.InfrastructureEntity
{
    /// <summary>
    /// The logged-in operator, taken from the login reply.
    /// </summary>
    public class Credentials
    {
        public string Id { get; set; }

        public string Ucode { get; set; }

        public string Name { get; set; }

        public string Pwd { get; set; }

        public int Type { get; set; }

        public int Status { get; set; }

        public string StaId { get; set; }

        public string StaName { get; set; }

        public string ConnectionStaid { get; set; }

        public string ConnectionStaName { get; set; }
    }
}
