/*
 * Defines status records for two products and a record combining them with an ExpiresIn duration.
 * Both product records give the same JSON shape: two flags get new names, IsPaid and IsActive are
 * left out, and payment shows up only as a derived plan type string.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.UserProduct
{
    public record EvriLixProductStatus(bool IsMasterPasswordSet, bool IsPaid, bool IsUsedOnce, bool IsActive)
    {
        [JsonPropertyName("masterPasswordSetUp")]
        public bool IsMasterPasswordSet { get; init; } = IsMasterPasswordSet;

        /// <summary>
        /// Left out of JSON, so its value appears in output only through PlanType.
        /// </summary>
        [JsonIgnore]
        public bool IsPaid { get; init; } = IsPaid;

        [JsonPropertyName("itemAdded")]
        public bool IsUsedOnce { get; init; } = IsUsedOnce;

        [JsonIgnore]
        public bool IsActive { get; init; } = IsActive;

        /// <summary>
        /// Computed from IsPaid on each read: true gives "paid" and false gives "free".
        /// </summary>
        [JsonPropertyName("planType")]
        public string PlanType => IsPaid ? "paid" : "free";
    }

    /// <summary>
    /// Has the same members and JSON names as EvriLixProductStatus, but is a separate type.
    /// </summary>
    public record RalreRaProductStatus(bool IsMasterPasswordSet, bool IsPaid, bool IsUsedOnce, bool IsActive)
    {
        [JsonPropertyName("masterPasswordSetUp")]
        public bool IsMasterPasswordSet { get; init; } = IsMasterPasswordSet;

        [JsonIgnore]
        public bool IsPaid { get; init; } = IsPaid;

        [JsonPropertyName("itemAdded")]
        public bool IsUsedOnce { get; init; } = IsUsedOnce;

        [JsonIgnore]
        public bool IsActive { get; init; } = IsActive;

        [JsonPropertyName("planType")]
        public string PlanType => IsPaid ? "paid" : "free";
    }

    public record UserProductStatus(
        EvriLixProductStatus EvriLixProductStatus,
        RalreRaProductStatus RalreRaProductStatus,
        TimeSpan ExpiresIn);
}
