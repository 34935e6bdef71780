namespace BrareVan.BrazeWrapper.Models.Events
{
    using System.Text.Json.Serialization;

    internal record InAppMessageButtonClickEventData : TriggersEventData
    {
        [JsonPropertyName("bid")]
        public required string ButtonId { get; init; }
    }
}
