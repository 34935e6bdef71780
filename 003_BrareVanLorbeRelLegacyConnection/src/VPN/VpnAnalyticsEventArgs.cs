using System;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

/// <summary>
/// Analytics payload carrying the event kind, an optional text value and the VpnStatus passed in
/// when it was created.
/// </summary>
public sealed class VpnAnalyticsEventArgs(
    LiberationVpnAnalyticsEventType analyticsType,
    string value,
    VpnStatus status) : EventArgs
{
    public LiberationVpnAnalyticsEventType AnalyticsType { get; } = analyticsType;
    public string? Value { get; } = value;
    public VpnStatus CapturedStatus { get; } = status;
}
