namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface ILorbeRelServiceFeatureConfig
{
    Task<bool> UseTelioFallbackFromAssembly(CancellationToken ct = default);

    Task<bool> IsTPAvWhiteListingEnabled(CancellationToken ct = default);

    Task<bool> WireGuardRoamingPreventionEnabled(CancellationToken ct = default);

    Task<bool> IsDnsLeakProtectionEnabledForUdpDcoConnections(CancellationToken ct = default);

    Task<bool> IsDnsLeakProtectionEnabledForObfuscatedConnections(CancellationToken ct = default);

    Task<int> OpenVpnRxBufferSize(CancellationToken ct = default);

    Task<int> OpenVpnTxBufferSize(CancellationToken ct = default);
}
