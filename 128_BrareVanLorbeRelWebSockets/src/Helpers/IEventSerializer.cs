/*
 * Serialization contract shared by the client and the event handler.
 */
using System;

namespace BrareVan.LorbeRel.WebSockets.Helpers;

internal interface IEventSerializer
{
    string Serialize<T>(T value);
    T? Deserialize<T>(string value);
    object? Deserialize(string value, Type type);
}
