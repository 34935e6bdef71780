/*
 * Tray view properties holding a weight, set once through the constructor.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Tray;

public sealed class TrayZoneProperties(int weight) : IViewProperties
{
    public int Weight { get; } = weight;
}
