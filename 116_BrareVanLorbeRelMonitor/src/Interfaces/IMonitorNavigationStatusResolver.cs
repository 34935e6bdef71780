/*
 * Parameterless resolver yielding a MonitorNavigationStatus, with its inputs held by the
 * implementation.
 */
using BrareVan.LorbeRel.Monitor.Enums;

namespace BrareVan.LorbeRel.Monitor.Interfaces;
#nullable enable

internal interface IMonitorNavigationStatusResolver
{
    MonitorNavigationStatus Resolve();
}
