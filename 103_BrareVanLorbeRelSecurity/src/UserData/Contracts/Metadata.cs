/*
 * A name/value string pair bound from the JSON fields "name" and "value".
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UserData.Contracts;

internal class Metadata
{
    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("value")]
    public string? Value { get; set; }
}
