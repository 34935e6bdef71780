using System.Text.Json.Serialization;

namespace PrineVan {
    /// <summary>
    /// Information about a URL
    /// </summary>
    public record UrlInfo {
        /// <summary>
        /// The URL
        /// </summary>
        [JsonPropertyName("url")]
        public string Url { get; init; } = string.Empty;
        /// <summary>
        /// A list of disabled categories
        /// </summary>
        [JsonPropertyName("disabledCategories")]
        public string[] DisabledCategories { get; init; } = [];
        /// <summary>
        /// The URL's ID
        /// </summary>
        [JsonPropertyName("urlID")]
        public int UrlID { get; init; }
        /// <summary>
        /// The URL's filter state
        /// </summary>
        [JsonPropertyName("filterState")]
        public int FilterState { get; init; }
        /// <summary>
        /// The URL's update timestamp
        /// </summary>
        [JsonPropertyName("timestamp")]
        public long Timestamp { get; init; }
    }
}
