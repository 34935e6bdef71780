using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Converters;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

/// <summary>
/// The class-level converter picks the concrete subclass from the type field.
/// </summary>
[JsonConverter(typeof(InAppNotificationContentV2Converter))]
public class BaseContent
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(ContentV2TypeConverter))]
    public ContentType Type { get; set; }

    [JsonPropertyName("order")]
    public int Order { get; set; }

    [JsonPropertyName("text")]
    public string Text { get; set; } = string.Empty;
}
