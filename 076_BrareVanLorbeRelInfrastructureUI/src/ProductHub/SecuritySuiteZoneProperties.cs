namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

/// <summary>
/// Properties of security suite zone content views.
/// </summary>
/// <param name="weight">Weight for sorting content items in the zone. Heavier items are displayed lower.</param>
public sealed class SecuritySuiteZoneProperties(int weight) : IViewProperties
{
    public int Weight { get; } = weight;
}
