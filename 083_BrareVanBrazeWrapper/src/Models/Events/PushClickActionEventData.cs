namespace BrareVan.BrazeWrapper.Models.Events
{
    using System.Text.Json.Serialization;

    internal record PushClickActionEventData : PushClickEventData
    {
        [JsonPropertyName("a")]
        public required string ActionId { get; init; }
    }
}
