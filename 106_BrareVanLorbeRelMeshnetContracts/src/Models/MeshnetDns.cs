/*
 * A JSON model for meshnet DNS data. It holds an optional domain list and an optional
 * host-to-value map, and either may be null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Meshnet.Contracts.Models;

public class MeshnetDns
{
    [JsonPropertyName("domains")]
    public string[]? Domains { get; set; }

    [JsonPropertyName("hosts")]
    public Dictionary<string, string>? Hosts { get; set; }
}
