/*
 * Sent on connect to an unversioned path and serialized as {"version":"v1"}, with no event field.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.WebSockets.Messages;

internal class VersionMessage
{
    public VersionMessage(string version)
    {
        Version = version;
    }

    [JsonRequired]
    [JsonPropertyName("version")]
    public string Version { get; set; }
}
