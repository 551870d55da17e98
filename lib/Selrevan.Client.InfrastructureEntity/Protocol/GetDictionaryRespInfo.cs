/*
 * Describes the dictionary reply, whose body is a bare list of items rather than an object holding
 * one; the constructor starts the list empty. Each item pairs a dictionary id and an item id with
 * display and data members, a sort key and a system-defined flag. It also has five generic text
 * columns, c1 to c5.
 */
using System.Collections.Generic;

namespace Selrevan.Client.InfrastructureEntity.Protocol
{
    /// <summary>
    /// Dictionary reply: one entry per dictionary item.
    /// </summary>
    public class GetDictionaryRespInfo : ProtocolBase
    {
        public GetDictionaryRespInfo()
        {
            body = new List<GetDictionaryRespBody>();
        }

        public List<GetDictionaryRespBody> body { get; set; }

        public class GetDictionaryRespBody
        {
            public string dicid { get; set; }

            public string itemid { get; set; }

            public string bindcode { get; set; }

            public string dispmember { get; set; }

            public string datamember { get; set; }

            public int issysdefine { get; set; }

            /// <summary>
            /// Carried as sent; nothing here orders the list by it.
            /// </summary>
            public int sorter { get; set; }

            public string c1 { get; set; }

            public string c2 { get; set; }

            public string c3 { get; set; }

            public string c4 { get; set; }

            public string c5 { get; set; }
        }
    }
}
