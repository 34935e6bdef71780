/*
 * Maps the SDK configuration JSON onto typed properties; each initializer is the value kept when
 * the payload omits that key, and the converter attributes turn the numeric time fields into
 * TimeSpan and DateTimeOffset values.
 */
using BrareVan.BrazeWrapper.Models.Converters;
using System;
using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Models.Responses.Data
{
    internal record SdkConfigPayload
    {
        [JsonPropertyName("attributes_blacklist")]
        public string[] AttributeBlacklist { get; set; } = [];

        /// <summary>
        /// Banners, content cards and the global rate limit have no default, stay null when absent,
        /// and are left out of serialized output while null.
        /// </summary>
        [JsonPropertyName("banners")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public BannerConfig? Banners { get; set; }

        [JsonPropertyName("content_cards")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public ContentCardConfig? ContentCards { get; set; }

        [JsonPropertyName("events_blacklist")]
        public string[] EventBlacklist { get; set; } = [];

        [JsonPropertyName("global_request_rate_limit")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public GlobalRateLimitConfig? GlobalRequestRateLimit { get; set; }

        [JsonPropertyName("messaging_session_timeout")]
        [JsonConverter(typeof(DoubleSecondsToTimeSpanConverter))]
        public TimeSpan MessagingSessionTimeout { get; set; } = TimeSpan.Zero;

        [JsonPropertyName("purchases_blacklist")]
        public string[] PurchasesBlacklist { get; set; } = [];

        /// <summary>
        /// Starts as a new RequestBackoffConfig, so its own backoff defaults still apply when
        /// request_backoff is missing.
        /// </summary>
        [JsonPropertyName("request_backoff")]
        public RequestBackoffConfig RequestBackoff { get; set; } = new();

        /// <summary>
        /// Stays at DateTimeOffset.MinValue when the payload carries no time key.
        /// </summary>
        [JsonPropertyName("time")]
        [JsonConverter(typeof(UnixSecondsToDateTimeOffsetConverter))]
        public DateTimeOffset Timestamp { get; set; } = DateTimeOffset.MinValue;

        [JsonPropertyName("vapid_public_key")]
        public string VapidConfigBase64 { get; set; } = string.Empty;
    }
}
