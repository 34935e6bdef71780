/*
 * Sends analytics notifications asynchronously and exposes a settable handler property typed to
 * receive TelioAnalyticsEventArgs with the event type and value.
 */
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.Connection.Telio.EventArgs;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;

public interface ITelioAnalytics
{
    EventHandler<TelioAnalyticsEventArgs>? AnalyticsEventRaised { get; set; }

    Task NotifyAsync(LiberationVpnAnalyticsEventType analyticsEventType, string value);
}
