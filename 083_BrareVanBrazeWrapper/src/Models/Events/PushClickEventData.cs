namespace BrareVan.BrazeWrapper.Models.Events
{
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Abstract;

    internal record PushClickEventData : BaseEventData
    {
        [JsonPropertyName("cid")]
        public required string CampaignId { get; init; }
    }
}
