/*
 * Event arguments that carry a new VpnStatus, checked by Guard.NotNull, and a provider version
 * string that defaults to empty.
 */
using LorbeRel.Shared;
using System;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public sealed class VpnStatusChangedEventArgs : EventArgs
{
    public VpnStatusChangedEventArgs(VpnStatus status, string vpnProviderVersion = "")
    {
        Guard.NotNull(status, nameof(status));

        Status = status;
        VPNProviderVersion = vpnProviderVersion;
    }

    public VpnStatus Status { get; }

    public string VPNProviderVersion { get; }
}
