using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

/// <summary>
/// Reports the end of initialization: whether it succeeded, the retry count (held as text) and the
/// provider version.
/// </summary>
public sealed class InitializeFinishedEventArgs(
    bool success, 
    string retryCount, 
    string vpnProviderVersion) : EventArgs
{
    public bool Success { get; } = success;
    public string RetryCount { get; } = retryCount;
    public string VpnProviderVersion { get; } = vpnProviderVersion;
}
