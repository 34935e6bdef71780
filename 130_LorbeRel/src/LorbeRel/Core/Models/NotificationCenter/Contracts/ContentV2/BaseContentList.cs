/*
 * Content block that nests a further array of blocks under the content key, so blocks can form a
 * tree.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

public class BaseContentList : BaseContent
{
    [JsonPropertyName("content")] public BaseContent[] Content { get; set; }
}
