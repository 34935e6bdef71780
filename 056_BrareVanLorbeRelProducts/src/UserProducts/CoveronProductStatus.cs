/*
 * Holds Coveron activity and identity verification; JSON carries only identityVerified.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal record CoveronProductStatus(
    [property: JsonIgnore] bool IsActive,
    [property: JsonPropertyName("identityVerified")] bool? IsIdentityVerified);
