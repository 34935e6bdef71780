/*
 * Markdown block with a style read through StyleTypeConverter. When the key is absent the style
 * stays Unknown, the enum's zero value.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Converters;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

public class ContentWithStyle : ContentWithMarkdown
{
    [JsonPropertyName("style")]
    [JsonConverter(typeof(StyleTypeConverter))]
    public StyleType Style { get; set; }
}
