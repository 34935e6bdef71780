using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

/// <summary>
/// Status change payload with the new VpnStatus, which must be non-null, and an optional provider
/// version that defaults to empty.
/// </summary>
public sealed class VpnStatusChangedEventArgs : EventArgs
{
    public VpnStatusChangedEventArgs(VpnStatus status, string vpnProviderVersion = "")
    {
        ArgumentNullException.ThrowIfNull(status);

        Status = status;
        VPNProviderVersion = vpnProviderVersion;
    }

    public VpnStatus Status { get; }
    public string VPNProviderVersion { get; }
}
