namespace BrareVan.BrazeWrapper.Models.Events
{
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Abstract;

    /// <summary>
    /// Content card event (impression, click, dismissal, control impression).
    /// </summary>
    internal record ContentCardEventData : BaseEventData
    {
        [JsonPropertyName("ids")]
        public required string[] Ids { get; init; }
    }
}
