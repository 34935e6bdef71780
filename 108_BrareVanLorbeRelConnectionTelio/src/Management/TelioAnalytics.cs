/*
 * Raises AnalyticsEventRaised on a thread-pool task, so the handlers run off the caller's thread.
 * The returned task completes when the handlers finish and faults if one of them throws.
 */
using BrareVan.LorbeRel.Connection.Telio.EventArgs;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Connection.Telio.Management
{
    public class TelioAnalytics : ITelioAnalytics
    {
        public EventHandler<TelioAnalyticsEventArgs> AnalyticsEventRaised { get; set; }

        public Task NotifyAsync(LiberationVpnAnalyticsEventType analyticsEventType, string value) =>
            Task.Run(() =>
                AnalyticsEventRaised?.Invoke(this, new TelioAnalyticsEventArgs(analyticsEventType, value)));
    }
}
