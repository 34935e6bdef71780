/*
 * Holds one constant, the darkWebMonitor token for Monitor navigation.
 */
namespace BrareVan.LorbeRel.Monitor.Common;

internal static class Navigation
{
    public const string MonitorUrlToken = "darkWebMonitor";
}
