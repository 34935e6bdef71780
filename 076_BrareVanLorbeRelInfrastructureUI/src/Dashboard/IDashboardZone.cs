/*
 * Zone that accepts dashboard view decorators as its content.
 */
namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dashboard;

public interface IDashboardZone : IZone
{
    void AddView(DashboardZoneViewDecorator view);
}
