/*
 * Holds RalreRa product state; JSON carries masterPasswordSetUp, itemAdded and a derived planType,
 * while IsPaid and IsActive are left out.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Products.UserProducts;

internal record RalreRaProductStatus(
    [property: JsonPropertyName("masterPasswordSetUp")] bool IsMasterPasswordSet,
    [property: JsonIgnore] bool IsPaid,
    [property: JsonPropertyName("itemAdded")] bool IsUsedOnce,
    [property: JsonIgnore] bool IsActive)
{
    /// <summary>
    /// Derived from IsPaid: true gives "paid", false gives "free".
    /// </summary>
    [JsonPropertyName("planType")]
    public string PlanType => IsPaid ? "paid" : "free";
}
