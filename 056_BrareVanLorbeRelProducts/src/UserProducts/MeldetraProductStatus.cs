/*
 * Holds Meldetra active and set-up flags, both excluded from JSON.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal record MeldetraProductStatus(
    [property: JsonIgnore] bool IsActive,
    [property: JsonIgnore] bool IsSetUp);
