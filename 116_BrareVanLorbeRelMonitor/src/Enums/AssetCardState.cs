/*
 * Locked is value 0, so default(AssetCardState) is Locked.
 */
namespace BrareVan.LorbeRel.Monitor.Enums;

internal enum AssetCardState
{
    Locked,
    NotMonitored,
    Monitored,
}
