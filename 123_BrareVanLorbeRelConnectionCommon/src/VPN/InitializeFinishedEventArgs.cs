/*
 * Event arguments that report how initialization ended: a success flag, the retry count (kept as a
 * string) and the VPN provider version.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public sealed class InitializeFinishedEventArgs : EventArgs
{
    public InitializeFinishedEventArgs(bool success, string retryCount, string vpnProviderVersion)
    {
        Success = success;
        RetryCount = retryCount;
        VpnProviderVersion = vpnProviderVersion;
    }

    public bool Success { get; }
    public string RetryCount { get; }
    public string VpnProviderVersion { get; }
}
