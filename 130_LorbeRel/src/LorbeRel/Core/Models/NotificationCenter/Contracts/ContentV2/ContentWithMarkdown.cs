/*
 * Base for text-like blocks. It holds the markdown spans and an indentation level read through
 * IndentationConverter. When the indent key is absent the level stays None, the enum's zero value.
 * ContentWithImage, ContentWithNumber and ContentWithStyle extend it.
 */
using System.Text.Json.Serialization;
using BrareVan.LorbeRel.Notifications.Contracts.Converters;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

public class ContentWithMarkdown : BaseContent
{
    [JsonPropertyName("markdown")]
    public MarkdownItem[] Markdown { get; set; }

    [JsonPropertyName("indent")]
    [JsonConverter(typeof(IndentationConverter))]
    public Indentation Indent { get; set; }
}
