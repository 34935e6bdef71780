/*
 * Event arguments for an analytics event: its LiberationVpnAnalyticsEventType, a string value, and
 * the VpnStatus passed at construction, exposed as CapturedStatus.
 */
using System;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public sealed class VpnAnalyticsEventArgs : EventArgs
{
    public VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType analyticsType, string value, VpnStatus status)
    {
        AnalyticsType = analyticsType;
        Value = value;
        CapturedStatus = status;
    }

    public LiberationVpnAnalyticsEventType AnalyticsType { get; }

    public string Value { get; }

    public VpnStatus CapturedStatus { get; }
}
