namespace Selrevan.Client.IFramework
{
    /// <summary>
    /// JSON serialization service.
    /// </summary>
    public interface IJsonSerializerService
    {
        T Deserializ<T>(string json);

        string Serialize<T>(T obj);
    }
}
