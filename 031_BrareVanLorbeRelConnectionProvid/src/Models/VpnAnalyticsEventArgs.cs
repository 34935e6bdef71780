/*
 * Event data for a VPN analytics event: its type, a string value and the status captured when it
 * was raised. No argument is null-checked, so any of them may be null.
 */
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public sealed class VpnAnalyticsEventArgs : EventArgs
{
    public VpnAnalyticsEventArgs(LiberationVpnAnalyticsEventType analyticsType, string value, CalroRioVpnStatus status)
    {
        AnalyticsType = analyticsType;
        Value = value;
        CapturedStatus = status;
    }

    public LiberationVpnAnalyticsEventType AnalyticsType { get; }

    public string Value { get; }

    public CalroRioVpnStatus CapturedStatus { get; }
}
