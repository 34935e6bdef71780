/*
 * Maps one product's status entry: name, plan, usage and account flags, and its services. Every
 * property is nullable, so a field missing from the payload deserializes to null rather than a
 * default value.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal class UserProductStatusApiResponse
{
    [JsonPropertyName("product_name")]
    public string? ProductName { get; set; }
    
    /// <summary>
    /// A missing plan_type leaves this null rather than Paid, the enum's zero value.
    /// </summary>
    [JsonPropertyName("plan_type")]
    public PlanType? PlanType { get; set; } = null;

    [JsonPropertyName("active_service")]
    public bool? IsActive { get; set; }

    [JsonPropertyName("used_once")]
    public bool? IsUsedOnce { get; set; }

    [JsonPropertyName("master_password_set_up")]
    public bool? IsMasterPasswordSet { get; set; }

    [JsonPropertyName("profile_confirmed")]
    public bool? ProfileConfirmed { get; set; }
    
    [JsonPropertyName("identity_verified")]
    public bool? IdentityVerified { get; set; }

    /// <summary>
    /// Null when the services key is absent; otherwise one element per service object.
    /// </summary>
    [JsonPropertyName("services")]
    public UserProductServiceApiResponse[]? Services { get; set; }
}
