/*
 * These are the JSON shapes for the user-groups response. Each group carries a name, seat limits
 * and usage, a role, flags for sending events and alerts, and its members with their roles.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Family.Models;

namespace BrareVan.LorbeRel.Family.Api;

internal sealed class UserGroupContract
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = null!;

    [JsonPropertyName("max_seats")]
    public int MaxSeats { get; set; }

    [JsonPropertyName("used_seats")]
    public int UsedSeats { get; set; }

    [JsonPropertyName("role")]
    public FamilyRole Role { get; set; }

    [JsonPropertyName("send_events")]
    public bool SendEvents { get; set; }

    /// <summary>
    /// This flag is nullable, so a missing or null send_alerts stays distinct from an explicit
    /// false.
    /// </summary>
    [JsonPropertyName("send_alerts")]
    public bool? SendAlerts { get; set; }

    [JsonPropertyName("members")]
    public UserGroupMemberContract[] Members { get; set; } = null!;
}

internal sealed class UserGroupMemberContract
{
    [JsonPropertyName("name")]
    public string Name { get; set; } = null!;

    [JsonPropertyName("role")]
    public FamilyRole Role { get; set; }
}
