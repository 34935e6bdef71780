using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

/// <summary>
/// Asks the app service, which runs the TP service under the service control manager, to start or
/// stop it; the first app-service pipe that serves IThreatProtectionGrpc takes the call.
/// </summary>
internal sealed class ThreatProtectionProxyClient(IPipeDiscovery pipeDiscovery) : IThreatProtectionProxyClient
{
    private readonly IPipeCaller<IThreatProtectionGrpc> _client = pipeDiscovery.GetCaller<IThreatProtectionGrpc>();

    public Task StartThreatProtectionService(string version = "") => StartThreatProtectionService(CancellationToken.None, version);

    public Task StartThreatProtectionService(CancellationToken ct, string version = "") =>
        _client.InvokeFirst(c => c.StartThreatProtectionService(version), ct);

    public Task StopThreatProtectionService() => StopThreatProtectionService(CancellationToken.None);

    public Task StopThreatProtectionService(CancellationToken ct) => _client.InvokeFirst(c => c.StopThreatProtectionService(), ct);
}
