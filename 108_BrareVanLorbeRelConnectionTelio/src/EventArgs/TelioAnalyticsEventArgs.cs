/*
 * Carries an analytics event type and its string value, both fixed at construction, as read-only
 * event data.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using System;

namespace BrareVan.LorbeRel.Connection.Telio.EventArgs;

public sealed class TelioAnalyticsEventArgs(LiberationVpnAnalyticsEventType analyticsType, string value) : System.EventArgs
{
    public LiberationVpnAnalyticsEventType AnalyticsType { get; } = analyticsType;
    public string Value { get; } = value;
}
