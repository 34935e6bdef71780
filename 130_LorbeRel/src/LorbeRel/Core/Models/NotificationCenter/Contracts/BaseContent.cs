/*
 * Base shape of a legacy content block: a type tag read through ContentTypeConverter, plus a
 * bottom spacing. Values of this class are serialized through InAppNotificationContentConverter
 * rather than the default serializer.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Converters;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

[JsonConverter(typeof(InAppNotificationContentConverter))]
public class BaseContent
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(ContentTypeConverter))]
    public ContentV1Type Type { get; set; }

    [JsonPropertyName("bottomSpacing")]
    public double BottomSpacing { get; set; }
}
