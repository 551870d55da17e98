using Newtonsoft.Json;
using Selrevan.Client.IFramework;

namespace Selrevan.Client.Framework
{
    /// <summary>
    /// JSON service over Newtonsoft.Json: enums as numbers, members the target lacks are ignored.
    /// </summary>
    public class JsonSerializer : IJsonSerializerService
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public T Deserializ<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public string Serialize<T>(T obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }
    }
}
