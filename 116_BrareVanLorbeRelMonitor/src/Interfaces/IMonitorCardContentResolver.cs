/*
 * Resolves MonitorCardContent for a given placement, so the same card can differ by location.
 */
using BrareVan.LorbeRel.Monitor.Enums;
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Interfaces;
#nullable enable

internal interface IMonitorCardContentResolver
{
    MonitorCardContent Resolve(MonitorCardPlacement placement);
}
