using System.Text;
using Newtonsoft.Json;

namespace BrareVan.Communication.Ipc.Core.Abstract;

/// <summary>Base of every payload carried encrypted inside the gRPC messages: UTF-8 JSON.</summary>
public abstract class JsonMessage
{
    public byte[] ToJsonBytes() => Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(this, GetType(), null));

    public static T FromJsonBytes<T>(byte[] bytes) where T : JsonMessage =>
        JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(bytes))
        ?? throw new JsonSerializationException($"Empty {typeof(T).Name} payload.");
}
