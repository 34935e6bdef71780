namespace BrareVan.Communication.Ipc.Discovery.PubSub.Internal.Serialization;

using System;
using Newtonsoft.Json;

/// <summary>Event and query payloads as Newtonsoft JSON.</summary>
internal class IpcJsonSerializer : IIpcJsonSerializer
{
    public string Serialize<T>(T value) => JsonConvert.SerializeObject(value);

    public T Deserialize<T>(string content) => JsonConvert.DeserializeObject<T>(content)!;

    public object DeserializeObject(string content, Type contentType) => JsonConvert.DeserializeObject(content, contentType)!;
}
