/*
 * JSON-mapped shapes for a user's purchases response: a top-level "data" array of purchases, each
 * grouping one order with its related plans, payments and subscriptions.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Subscriptions;

using System;
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Purchases
{
    public class Purchase
    {
        /// <summary>
        /// Marked required, so object initializers must set it, and System.Text.Json rejects input
        /// lacking "order".
        /// </summary>
        [JsonPropertyName("order")]
        public required Order Order { get; set; }
        /// <summary>
        /// These arrays start empty, so absent keys leave empty arrays rather than null.
        /// </summary>
        [JsonPropertyName("plans")]
        public Plan[] Plans { get; set; } = Array.Empty<Plan>();
        [JsonPropertyName("payments")]
        public Payment[] Payments { get; set; } = Array.Empty<Payment>();
        [JsonPropertyName("subscriptions")]
        public Subscription[] Subscriptions { get; set; } = Array.Empty<Subscription>();
    }

    public class UserPurchasesResponse
    {
        [JsonPropertyName("data")]
        public Purchase[] Data { get; set; } = Array.Empty<Purchase>();
    }
}
