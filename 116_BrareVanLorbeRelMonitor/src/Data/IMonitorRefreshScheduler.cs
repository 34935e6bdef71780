/*
 * Single refresh call that returns a boolean outcome.
 */
namespace BrareVan.LorbeRel.Monitor.Data;

internal interface IMonitorRefreshScheduler
{
    Task<bool> RefreshNow();
}
