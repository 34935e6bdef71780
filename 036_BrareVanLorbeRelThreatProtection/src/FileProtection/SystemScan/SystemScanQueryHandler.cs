using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using ThreatProtection.Contracts.FileProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection.SystemScan;

/// <summary>
/// Answers the app service's questions about the system scan: whether one runs (its
/// stay-connected prompt asks before quitting) and the request to stop it.
/// </summary>
internal sealed class SystemScanQueryHandler : IDisposable
{
    private readonly ISystemScanService _systemScanService;
    private readonly IQuery _query;

    public SystemScanQueryHandler(ISystemScanService systemScanService, IQuery query)
    {
        _systemScanService = systemScanService;
        _query = query;
        _query.TryRegister<IsSystemScanRunning, bool>(_ => Task.FromResult(_systemScanService.State == SystemScanState.Scanning));
        _query.TryRegister<StopRunningSystemScan, bool>(StopRunningScan);
    }

    private async Task<bool> StopRunningScan(StopRunningSystemScan _)
    {
        if (_systemScanService.State != SystemScanState.Scanning)
        {
            return false;
        }

        await _systemScanService.Stop().ConfigureAwait(false);
        return true;
    }

    public void Dispose()
    {
        _query.Unregister<IsSystemScanRunning, bool>();
        _query.Unregister<StopRunningSystemScan, bool>();
    }
}
