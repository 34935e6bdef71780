/*
 * Event data for a status change: the status must be non-null, and the provider version defaults
 * to an empty string.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public sealed class VpnStatusChangedEventArgs : EventArgs
{
    public VpnStatusChangedEventArgs(CalroRioVpnStatus status, string vpnProviderVersion = "")
    {
        ArgumentNullException.ThrowIfNull(status);

        Status = status;
        VPNProviderVersion = vpnProviderVersion;
    }

    public CalroRioVpnStatus Status { get; }

    public string VPNProviderVersion { get; }
}
