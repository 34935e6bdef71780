/*
 * Describes the JSON body of the subscription summary and maps its snake_case fields to
 * properties. PrimaryEmail defaults to empty, and Subscriptions may be null, which the adapter
 * rejects as invalid.
 */
using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.DarkWebMonitor.Models;

internal class DarkWebMonitorSubscriptionSummaryContract
{
    [JsonPropertyName("user_id")]
    public int UserID { get; set; }

    [JsonPropertyName("primary_email")]
    public string PrimaryEmail { get; set; } = string.Empty;

    [JsonPropertyName("last_sync_at")]
    public DateTime? LastSyncDate { get; set; }

    [JsonPropertyName("subscriptions")]
    public DarkWebSubscriptionSummarySubscriptionsContract? Subscriptions { get; set; }

    [JsonPropertyName("total_unresolved_breaches")]
    public int TotalUnresolvedBreaches { get; set; }

    [JsonPropertyName("total_unresolved")]
    public int TotalUnresolved { get; set; }
}
