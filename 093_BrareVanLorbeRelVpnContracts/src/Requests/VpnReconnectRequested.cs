/*
 * Reconnect options set through init-only properties. Default builds a new instance on every call,
 * with all flags false, a zero pause duration and default analytics data.
 */
using LorbeRel.Core.Models.Analytics;
using System;

namespace BrareVan.LorbeRel.Vpn.Contracts.Requests;

public sealed class VpnReconnectRequested
{
    public bool ReusePreviousServer { get; init; }
    public bool FromPause { get; init; }
    public TimeSpan InitialPauseDuration { get; init; }
    public bool Auto { get; init; }
    public DisconnectAnalyticsData DisconnectAnalyticsData { get; init; }

    public static VpnReconnectRequested Default => new VpnReconnectRequested();
}
