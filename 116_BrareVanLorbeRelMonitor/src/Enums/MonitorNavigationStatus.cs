/*
 * Off is value 0, so an unset status means Off.
 */
namespace BrareVan.LorbeRel.Monitor.Enums;

public enum MonitorNavigationStatus
{
    Off,
    On,
    UnresolvedAlerts,
    AssetPending,
    Error,
}
