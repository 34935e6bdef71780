/*
 * Binds one entry of the user's services list: its own id and timestamps, the nested Service it
 * grants, and dedicated IP Details. UserServiceHelper reads Service and Details from these
 * entries.
 */
using System;
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Security.DedicatedIp.Contracts;

namespace BrareVan.LorbeRel.Security.UserData.Contracts;

internal class UserService
{
    [JsonPropertyName("id")]
    public int Id { get; set; }

    [JsonPropertyName("created_at")]
    public DateTime? CreatedAt { get; set; }

    [JsonPropertyName("updated_at")]
    public DateTime? UpdatedAt { get; set; }

    [JsonPropertyName("expires_at")]
    public DateTime? ExpiresAt { get; set; }

    [JsonPropertyName("service")]
    public Service? Service { get; set; }

    [JsonPropertyName("details")]
    public DedicatedIPDetails? Details { get; set; }
}
