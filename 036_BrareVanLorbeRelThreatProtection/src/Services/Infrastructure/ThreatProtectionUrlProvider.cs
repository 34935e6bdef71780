using System.Threading.Tasks;
using Microsoft.Extensions.Options;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

/// <summary>
/// The web monitoring endpoint the service reports to and the scan's connectivity probe reaches,
/// from the remote configuration.
/// </summary>
internal sealed class ThreatProtectionUrlProvider(IOptionsMonitor<RemoteConfig> remoteConfig) : IThreatProtectionUrlProvider
{
    public Task<string> GetMonitoringUrl() => Task.FromResult(remoteConfig.CurrentValue.MonitoringUrl);
}
