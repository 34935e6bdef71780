/*
 * One markdown span: its kind, read through MarkdownItemTypeConverter, plus integer lower and
 * upper bounds that default to 0. Whole items are serialized through
 * InAppNotificationContentV2MarkdownConverter, which is declared on the class.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Converters;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

[JsonConverter(typeof(InAppNotificationContentV2MarkdownConverter))]
public class MarkdownItem
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(MarkdownItemTypeConverter))]
    public Enums.MarkdownItemType Type { get; set; }

    [JsonPropertyName("lowerBound")]
    public int LowerBound { get; set; }

    [JsonPropertyName("upperBound")]
    public int UpperBound { get; set; }
}
