/*
 * Defines four JSON contracts, each holding per-category counts from a subscription summary: email
 * addresses, phone numbers, national IDs and credit cards. Every category reports total, monitored
 * and breaches. Only email and phone also carry verification_pending. The counts are plain ints,
 * so a key missing from the JSON leaves that count at zero rather than null.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Monitor.DarkWebMonitor.Models;

/// <summary>
/// Email and phone share the same four fields, so the shapes of those two classes match exactly.
/// </summary>
internal class DarkWebSubscriptionSummarySubscriptionsEmailContract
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

internal class DarkWebSubscriptionSummarySubscriptionsPhoneContract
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
/// National ID and credit card have no verification_pending count, only total, monitored and
/// breaches.
/// </summary>
internal class DarkWebSubscriptionSummarySubscriptionsNationalIdContract
{
    [JsonPropertyName("total")]
    public int Total { get; set; }

    [JsonPropertyName("monitored")]
    public int Monitored { get; set; }

    [JsonPropertyName("breaches")]
    public int Breaches { get; set; }
}

internal class DarkWebSubscriptionSummarySubscriptionsCreditCardContract
{
    [JsonPropertyName("total")]
    public int Total { get; set; }

    [JsonPropertyName("monitored")]
    public int Monitored { get; set; }

    [JsonPropertyName("breaches")]
    public int Breaches { get; set; }
}
