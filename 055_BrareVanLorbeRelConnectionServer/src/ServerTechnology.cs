/*
 * Technology entry whose JSON identifier string fills Type, with an optional pivot that carries
 * online status and a metadata list.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerTechnology
    {
        public int Id { get; set; }
        [JsonPropertyName("identifier")]
        public ServerTechnologyType Type { get; set; }
        public ServerTechnologyPivot? Pivot { get; set; }
        /// <summary>
        /// Metadata starts empty so that an absent list reads as an empty array.
        /// </summary>
        public ServerMetadata[] Metadata { get; set; } = Array.Empty<ServerMetadata>();
    }

    public sealed class ServerTechnologyPivot
    {
        public Status Status { get; set; }
    }
}
