namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface ISharedFeatureConfig
{
    Task<bool> IsFallbackToOldCertificateValidationEnabled(CancellationToken ct = default, bool defaultValue = false);

    Task<bool> IsPdpFlowEnabled(CancellationToken ct = default, bool defaultValue = false);

    Task<bool> IsNatEnabled(CancellationToken ct = default);

    Task<bool> UseSelsaLor(CancellationToken ct = default);

    Task<bool> MeshnetMultiUserPreventionEnabled(CancellationToken ct = default);

    Task<bool> IsLocalNetworkAccessEnabled(CancellationToken ct = default);

    Task<bool> CalroRioEnabled(CancellationToken ct = default);

    Task<bool> OpenVpnDcoTcpEnabled(CancellationToken ct = default);

    Task<bool> OpenVpnDcoUdpEnabled(CancellationToken ct = default);
}
