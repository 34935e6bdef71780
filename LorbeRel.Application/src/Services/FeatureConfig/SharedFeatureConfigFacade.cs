using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Options;

namespace LorbeRel.Application.Services.FeatureConfig;

/// <summary> The feature switches the app shares with the service ("SharedConfig" section), read at each call. </summary>
public class SharedFeatureConfigFacade : ISharedFeatureConfig
{
    private readonly IOptionsMonitor<SharedFeatureConfig> _config;

    public SharedFeatureConfigFacade(IOptionsMonitor<SharedFeatureConfig> config)
    {
        _config = config;
    }

    public Task<bool> IsFallbackToOldCertificateValidationEnabled(CancellationToken ct = default, bool defaultValue = false) =>
        Task.FromResult(_config.CurrentValue.FallbackToOldCertificateValidationEnabled ?? defaultValue);

    public Task<bool> IsPdpFlowEnabled(CancellationToken ct = default, bool defaultValue = false) =>
        Task.FromResult(_config.CurrentValue.PdpFlowEnabled ?? defaultValue);

    public Task<bool> IsNatEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.NatEnabled);

    public Task<bool> UseSelsaLor(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.UseSelsaLor);

    public Task<bool> MeshnetMultiUserPreventionEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.MeshnetMultiUserPreventionEnabled);

    public Task<bool> IsLocalNetworkAccessEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.MeshnetLocalNetworkAccess);

    public Task<bool> CalroRioEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.CalroRioEnabled);

    public Task<bool> OpenVpnDcoTcpEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.OpenVpnDcoTcpEnabled);

    public Task<bool> OpenVpnDcoUdpEnabled(CancellationToken ct = default) => Task.FromResult(_config.CurrentValue.OpenVpnDcoUdpEnabled);
}
