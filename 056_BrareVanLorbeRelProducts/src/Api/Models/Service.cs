/*
 * JSON model holding a service name, read from the "name" property.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal class Service
{
    [JsonPropertyName("name")]
    public string Name { get; set; }
}
