/*
 * Request body with a single flag. System.Text.Json writes its property AllowConnections under the
 * key allow_incoming_connections.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.App.Models.Contracts;

internal class MeshnetAllowIncomingConnection
{
    public MeshnetAllowIncomingConnection(bool allowConnections)
    {
        AllowConnections = allowConnections;
    }

    [JsonPropertyName("allow_incoming_connections")]
    public bool AllowConnections { get; set; }
}
