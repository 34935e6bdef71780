/*
 * Holds one user alert from JSON: its group, its identifier and an optional list of name/value
 * Metadata entries.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UserData.Contracts;

internal class UserAlert
{
    [JsonPropertyName("group")]
    public string? Group { get; set; }

    [JsonPropertyName("identifier")]
    public string? Identifier { get; set; }

    [JsonPropertyName("metadata")]
    public List<Metadata>? Metadata { get; set; }
}
