using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Service.Contracts.Models.Settings;
using Microsoft.Extensions.Options;

namespace LorbeRel.Application.Services.FeatureConfig;

/// <summary> The connection switches of the "Connection" configuration section, read at each call. </summary>
public class ConnectionFeatureConfigFacade : IConnectionFeatureConfig
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _config;

    public ConnectionFeatureConfigFacade(IOptionsMonitor<ConnectionFeatureConfig> config)
    {
        _config = config;
    }

    public Task<bool> IsTcpCompatibleWithThreatProtection(CancellationToken ct = default) =>
        Task.FromResult(_config.CurrentValue.IsTcpCompatibleWithThreatProtection);
}
