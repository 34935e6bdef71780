/*
 * Defines the JSON shapes of the backend subscription summary, with System.Text.Json names mapped
 * by attribute: a top-level record with totals and sync time, per-asset count blocks, and a
 * separate bank account block. Unlike DigitalFootprint and PrimaryEmail, Subscriptions has no
 * default, so a response lacking it deserializes to null, which the adapter rejects.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Monitor.Models;

// Internal transport contracts for the backend subscription summary response.

internal class MonitorSubscriptionSummaryContract
{
    [JsonPropertyName("user_id")]
    public int UserID { get; set; }

    /// <summary>
    /// Nullable, so a missing or null last_sync_at stays null instead of becoming
    /// DateTime.MinValue.
    /// </summary>
    [JsonPropertyName("last_sync_at")]
    public DateTime? LastSyncDate { get; set; }

    [JsonPropertyName("subscriptions")]
    public MonitorSubscriptionSummarySubscriptionsContract Subscriptions { get; set; }

    [JsonPropertyName("digital_footprint")]
    public MonitorSubscriptionSummaryDigitalFootprintContract DigitalFootprint { get; set; } = new();

    [JsonPropertyName("total_unresolved_breaches")]
    public int TotalUnresolvedBreaches { get; set; }

    [JsonPropertyName("total_unresolved")]
    public int TotalUnresolved { get; set; }

    [JsonPropertyName("primary_email")]
    public string PrimaryEmail { get; set; } = string.Empty;
}

internal class MonitorSubscriptionSummaryDigitalFootprintContract
{
    [JsonPropertyName("report")]
    public string Report { get; set; } = string.Empty;
}

internal class MonitorSubscriptionSummarySubscriptionsContract
{
    /// <summary>
    /// None of the asset blocks has a default, so an asset absent from the JSON stays null here and
    /// readers must check each one.
    /// </summary>
    [JsonPropertyName("email")]
    public MonitorSubscriptionSummaryAssetContract Email { get; set; }

    [JsonPropertyName("credit_card")]
    public MonitorSubscriptionSummaryAssetContract CreditCard { get; set; }

    [JsonPropertyName("national_id")]
    public MonitorSubscriptionSummaryAssetContract NationalId { get; set; }

    [JsonPropertyName("phone")]
    public MonitorSubscriptionSummaryAssetContract Phone { get; set; }

    [JsonPropertyName("bank_account")]
    public MonitorSubscriptionSummaryBankAccountContract BankAccount { get; set; }
}

internal class MonitorSubscriptionSummaryAssetContract
{
    [JsonPropertyName("total")]
    public int Total { get; set; }

    [JsonPropertyName("monitored")]
    public int Monitored { get; set; }

    [JsonPropertyName("verification_pending")]
    public int VerificationPending { get; set; }

    [JsonPropertyName("breaches")]
    public int Breaches { get; set; }
}

/// <summary>
/// Bank accounts report alerts where other assets report breaches, so they use this separate shape.
/// </summary>
internal class MonitorSubscriptionSummaryBankAccountContract
{
    [JsonPropertyName("total")]
    public int Total { get; set; }

    [JsonPropertyName("monitored")]
    public int Monitored { get; set; }

    [JsonPropertyName("alerts")]
    public int Alerts { get; set; }

    [JsonPropertyName("verification_pending")]
    public int VerificationPending { get; set; }
}
