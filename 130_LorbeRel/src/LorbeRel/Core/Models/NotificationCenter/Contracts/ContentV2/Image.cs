/*
 * ContentV2 image block, with the same shape and key as the legacy Image class.
 */
using System.Text.Json.Serialization;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

public class Image : BaseContent
{
    [JsonPropertyName("imageName")]
    public string Name { get; set; }
}
