/*
 * Maps one subscription object from JSON; every property is nullable, so missing or null keys
 * simply leave that property null. Interval and unit are kept apart and never combined here.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Subscriptions
{
    public class Subscription
    {
        [JsonPropertyName("id")]
        public int? Id { get; set; }
        [JsonPropertyName("frequency_interval")]
        public int? FrequencyInterval { get; set; }
        [JsonPropertyName("frequency_unit")]
        public string? FrequencyUnit { get; set; }
        [JsonPropertyName("merchant_id")]
        public string? MerchantId { get; set; }
        [JsonPropertyName("status")]
        public SubscriptionStatus? Status { get; set; }
    }
}
