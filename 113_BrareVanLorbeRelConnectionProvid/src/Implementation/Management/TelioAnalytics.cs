/*
 * Republishes analytics notifications as an event raised on a thread-pool task, so the caller does
 * not run the handlers itself. The returned task completes after the handlers return and faults if
 * one throws. With no subscriber it completes without doing anything.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Telio.EventArgs;
using BrareVan.LorbeRel.Connection.Telio.Management.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Implementation.Management
{
    public class TelioAnalytics : ITelioAnalytics
    {
        public EventHandler<TelioAnalyticsEventArgs>? AnalyticsEventRaised { get; set; }

        public Task NotifyAsync(LiberationVpnAnalyticsEventType analyticsEventType, string value)
        {
            return Task.Run(() =>
            {
                AnalyticsEventRaised?.Invoke(this, new TelioAnalyticsEventArgs(analyticsEventType, value));
            });
        }
    }
}
