using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients.Ipc;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;

/// <summary>
/// Asks the TP service over its pipe to stop itself.
/// </summary>
internal sealed class WinServiceManagerClient(IWinServiceManagerIpcClient ipcClient) : IWinServiceManagerClient
{
    public Task Stop() => ipcClient.Stop();
}
