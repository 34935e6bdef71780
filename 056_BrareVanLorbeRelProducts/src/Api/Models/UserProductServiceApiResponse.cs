/*
 * Maps one service entry in a product's JSON: its identifier and whether it is active. Both stay
 * null when absent.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal class UserProductServiceApiResponse
{
    [JsonPropertyName("identifier")]
    public string? Identifier { get; set; }

    [JsonPropertyName("active_service")]
    public bool? IsActive { get; set; }
}
