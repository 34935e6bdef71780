using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments
{
    public class Payment
    {
        [JsonPropertyName("id")]
        public int? Id { get; set; }
        [JsonPropertyName("subscription_id")]
        public int? SubscriptionId { get; set; }
        [JsonPropertyName("provider")]
        public string? Provider { get; set; }
        [JsonPropertyName("status")]
        public PaymentStatus? Status { get; set; }
        [JsonPropertyName("created_at")]
        public DateTime? CreatedAt { get; set; }
    }
}
