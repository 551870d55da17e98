/*
 * Holds one key/value string pair; either part may be null.
 */
namespace Selrevan.Client.Common.Forms.Entity
{
    public class CommandParamenterEntity
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
