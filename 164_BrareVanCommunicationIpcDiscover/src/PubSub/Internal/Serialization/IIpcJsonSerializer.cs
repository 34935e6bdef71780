/*
 * Declares JSON text conversion, with deserialization by a generic type or by a runtime Type.
 */
namespace BrareVan.Communication.Ipc.Discovery.PubSub.Internal.Serialization;

using System;

internal interface IIpcJsonSerializer
{
    string Serialize<T>(T value);

    T Deserialize<T>(string content);

    object DeserializeObject(string content, Type contentType);
}
