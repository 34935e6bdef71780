/*
 * Exposes current data plus refresh, enable and reset operations.
 */
namespace BrareVan.LorbeRel.Monitor.Data;

public interface IMonitorManager
{
    MonitorData CurrentData { get; }

    Task<bool> TryRefreshState();

    Task<bool> TryEnableFeature();

    Task Reset();
}
