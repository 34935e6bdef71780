/*
 * Subscribes to the connection manager's analytics event when constructed and turns three event
 * kinds into reports. TelioStart and MonitorTelioAdapterRetrySuccessfulSetup become error reports,
 * each built around an exception that carries the event value. MagicDnsFailed goes to developer
 * analytics at error level. Any other event type falls through the switch and is ignored. The
 * handler stays attached for as long as the manager holds its event.
 */
using BrareVan.Infrastructure.Logging.Extensions;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.LegacyConnection.Common.VPN;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using BrareVan.UI.Localization;
using LorbeRel.Core.Errors;

namespace BrareVan.LorbeRel.LegacyConnection.Handlers;

internal class LiberationAnalyticsListener
{
    private readonly IDeveloperAnalytics _developerAnalytics;
    private readonly ILogger<LiberationAnalyticsListener> _logger;

    public LiberationAnalyticsListener(
        IVpnConnectionManager vpnConnectionManager,
        IDeveloperAnalytics developerAnalytics,
        ILogger<LiberationAnalyticsListener> logger)
    {
        _developerAnalytics = developerAnalytics;
        _logger = logger;
        // The manager is used only to attach the handler and is not kept as a field, so reports
        // start flowing only once this listener has been constructed.
        vpnConnectionManager.AnalyticsEventRaised += CallbackAnalyticsRaised;
    }

    private void CallbackAnalyticsRaised(object? sender, VpnAnalyticsEventArgs e)
    {
        switch (e.AnalyticsType)
        {
            case LiberationVpnAnalyticsEventType.TelioStart:
                // Both exception constructors receive e.Value with the null-forgiving operator, so
                // these event kinds are expected to carry a value; the message text interpolates
                // it either way.
                _logger.LogErrorReport(
                    new TelioStartException(e.Value!),
                    $"{LiberationVpnAnalyticsEventType.TelioStart}: {e.Value}");
                break;
            case LiberationVpnAnalyticsEventType.MonitorTelioAdapterRetrySuccessfulSetup:
                _logger.LogErrorReport(
                    new MonitorTelioAdapterRetrySuccessfulSetup(e.Value!, string.Empty),
                    $"{LiberationVpnAnalyticsEventType.MonitorTelioAdapterRetrySuccessfulSetup}: {e.Value}");
                break;
            case LiberationVpnAnalyticsEventType.MagicDnsFailed:
                // This case builds no exception and reports through developer analytics rather
                // than the logger.
                _developerAnalytics.SendDeveloperAnalyticsEvent($"Magic dns failed with: {e.Value}",
                    LogLevel.Error);
                break;
        }
    }
}
