/*
 * Data contracts that System.Text.Json fills from a snake_case subscription summary payload. The
 * top-level contract holds the user id, last sync time, unresolved totals, the primary email and a
 * nested subscriptions object. That object has one slot per asset kind: email, credit card,
 * national id and phone share a shape with total, monitored, pending and breach counts. Bank
 * accounts use their own shape, which replaces the breach count with an alerts count.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;

internal class DarkWebMonitorSubscriptionSummaryContract
{
    [JsonPropertyName("user_id")]
    public int UserID { get; set; } = 0;

    [JsonPropertyName("last_sync_at")]
    public DateTime? LastSyncDate { get; set; }

    [JsonPropertyName("subscriptions")]
    public DarkWebSubscriptionSummarySubscriptionsContract? Subscriptions { get; set; }

    [JsonPropertyName("total_unresolved_breaches")]
    public int TotalUnresolvedBreaches { get; set; }

    [JsonPropertyName("total_unresolved")]
    public int TotalUnresolved { get; set; }

    [JsonPropertyName("primary_email")]
    public string? PrimaryEmail { get; set; } = string.Empty;
}

internal class DarkWebSubscriptionSummarySubscriptionsContract
{
    [JsonPropertyName("email")]
    public DarkWebSubscriptionSummarySubscriptionsAssetContract? Email { get; set; }

    [JsonPropertyName("credit_card")]
    public DarkWebSubscriptionSummarySubscriptionsAssetContract? CreditCard { get; set; }

    [JsonPropertyName("national_id")]
    public DarkWebSubscriptionSummarySubscriptionsAssetContract? NationalId { get; set; }

    [JsonPropertyName("phone")]
    public DarkWebSubscriptionSummarySubscriptionsAssetContract? Phone { get; set; }

    [JsonPropertyName("bank_account")]
    public DarkWebSubscriptionSummarySubscriptionsBankAccountContract? BankAccount { get; set; }
}

internal class DarkWebSubscriptionSummarySubscriptionsAssetContract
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

internal class DarkWebSubscriptionSummarySubscriptionsBankAccountContract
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
