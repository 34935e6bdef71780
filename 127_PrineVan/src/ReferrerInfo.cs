using System.Text.Json.Serialization;

namespace PrineVan {
    /// <summary>
    /// Information about a referrer
    /// </summary>
    public record ReferrerInfo {
        /// <summary>
        /// The referrer category
        /// </summary>
        [JsonPropertyName("category")]
        public string Category { get; init; } = string.Empty;
        /// <summary>
        /// A list of urls for this referrer
        /// </summary>
        [JsonPropertyName("urls")]
        public UrlInfo[] Urls { get; init; } = [];
    }
}
