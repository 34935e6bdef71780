/*
 * Gives a dashboard zone view its name and ordering weight.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public readonly struct DashboardZoneProperties
{
    public required string Name { get; init; }
    public required int Weight { get; init; }
}
