/*
 * Parameterless resolver producing MonitorBannerContent, with its inputs held by the
 * implementation.
 */
using BrareVan.LorbeRel.Monitor.Models;

namespace BrareVan.LorbeRel.Monitor.Interfaces;
#nullable enable

internal interface IMonitorBannerContentResolver
{
    MonitorBannerContent Resolve();
}
