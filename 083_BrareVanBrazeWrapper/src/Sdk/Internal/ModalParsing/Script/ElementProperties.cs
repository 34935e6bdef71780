using System.Text.Json.Serialization;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

/// <summary>
/// Contains element properties that are stored as a JSON script object in the in-app message.
/// </summary>
internal record ElementProperties
{
    /// <summary>
    /// Defaults to empty, so an absent field gives no handlers instead of null.
    /// </summary>
    [JsonPropertyName("onclickContract")]
    public OnClickHandler[] OnClickContract { get; init; } = [];

    [JsonPropertyName("backgroundImagePayload")]
    public BackgroundImagePayload? BackgroundImagePayload { get; init; }

    /// <summary>
    /// Read through WrappedStringConverter rather than as a plain JSON string.
    /// </summary>
    [JsonPropertyName("display-type")]
    [JsonConverterAttribute(typeof(WrappedStringConverter))]
    public string? DisplayType { get; init; }
}
