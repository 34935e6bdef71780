/*
 * Version 2 server records: each server has a name, station, host name, load and status, plus
 * per-server technology entries that pair an id with a status and metadata, a list of
 * specifications, and integer group and location ids. Unlike ServerTechnology, ServerTechnologyV2
 * holds status directly rather than through a pivot object.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Connection.ServerListPayload.Version2
{
    public sealed class ServerTechnologyV2
    {
        public int Id { get; set; }
        public Status Status { get; set; }
        public ServerMetadata[] Metadata { get; set; } = Array.Empty<ServerMetadata>();
    }

    public sealed class ServerV2
    {
        public int Id { get; set; }
        public string? Name { get; set; }
        public string? Station { get; set; }
        public string? HostName { get; set; }
        public int Load { get; set; }
        public Status Status { get; set; }
        public ServerTechnologyV2[] Technologies { get; set; } = Array.Empty<ServerTechnologyV2>();
        public ServerSpecification[] Specifications { get; set; } = Array.Empty<ServerSpecification>();
        /// <summary>
        /// Plain id arrays read from snake_case JSON keys; like the other arrays here they start
        /// empty, so absent keys yield empty arrays.
        /// </summary>
        [JsonPropertyName("group_ids")]
        public int[] GroupIDs { get; set; } = Array.Empty<int>();
        [JsonPropertyName("location_ids")]
        public int[] LocationIDs { get; set; } = Array.Empty<int>();
    }
}
