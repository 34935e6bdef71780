/*
 * Maps one JSON product entry by its snake_case names. Every property is nullable, so a missing
 * field stays null instead of failing deserialization.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.UserData.Models;

internal class UserProductStatusApiResponse
{
    [JsonPropertyName("product_name")]
    public string? ProductName { get; set; }

    /// <summary>
    /// A value that is null or anything other than Paid counts as unpaid when statuses are built.
    /// </summary>
    [JsonPropertyName("plan_type")]
    public PlanType? PlanType { get; set; }

    [JsonPropertyName("active_service")]
    public bool? IsActive { get; set; }

    [JsonPropertyName("used_once")]
    public bool? IsUsedOnce { get; set; }

    [JsonPropertyName("master_password_set_up")]
    public bool? IsMasterPasswordSet { get; set; }
}
