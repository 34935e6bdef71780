/*
 * Describes one service as deserialized from JSON. The "identifier" field maps onto the
 * ServiceType enum, and ParentId and both timestamps are nullable, so fields missing from the
 * response become null.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Contracts;

internal class Service
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("parent_id")]
    public int? ParentId { get; set; }

    [JsonPropertyName("name")]
    public string? Name { get; set; }

    [JsonPropertyName("identifier")]
    public ServiceType Type { get; set; }

    [JsonPropertyName("created_at")]
    public DateTime? CreatedAt { get; set; }

    [JsonPropertyName("updated_at")]
    public DateTime? UpdatedAt { get; set; }
}
