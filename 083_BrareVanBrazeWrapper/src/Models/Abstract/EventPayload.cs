namespace BrareVan.BrazeWrapper.Models.Abstract
{
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Types;

    /// <summary>
    /// An event with its typed data.
    /// </summary>
    internal sealed record EventPayload<T>(EventName Name) : BaseEventPayload(Name)
        where T : BaseEventData
    {
        [JsonPropertyName("data")]
        public required T Data { get; init; }
    }
}
