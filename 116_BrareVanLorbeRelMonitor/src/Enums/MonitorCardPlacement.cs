/*
 * Two card placements; HomeDashboard is value 0, the default.
 */
namespace BrareVan.LorbeRel.Monitor.Enums;

public enum MonitorCardPlacement
{
    HomeDashboard,
    ProductHub
}
