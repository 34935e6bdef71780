namespace BrareVan.BrazeWrapper.Models.Events
{
    using System.Text.Json.Serialization;
    using BrareVan.BrazeWrapper.Models.Abstract;

    internal record CustomEventData : BaseEventData
    {
        [JsonPropertyName("n")]
        public required string Name { get; init; }

        [JsonPropertyName("p")]
        [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingNull)]
        public object? Data { get; init; }
    }
}
