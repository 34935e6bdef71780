/*
 * Subscribes to the VPN connection manager's analytics event when constructed and routes each
 * event by its type. MagicDnsFailed is published as a notification, three other types are sent to
 * crash reporting as exceptions built from the event value, and all remaining types are ignored.
 */
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Interfaces;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Models.Notifications;

namespace BrareVan.LorbeRel.Connection.Handlers;

internal class LiberationAnalyticsListener
{
    private readonly IEventFacade _eventFacade;
    private readonly ICrashReporting _crashReporting;

    public LiberationAnalyticsListener(
        IVpnConnectionManager vpnConnectionManager,
        IEventFacade eventFacade,
        ICrashReporting crashReporting)
    {
        _eventFacade = eventFacade;
        _crashReporting = crashReporting;
        // Nothing here detaches the handler, so it stays attached for as long as the manager
        // raises events.
        vpnConnectionManager.AnalyticsEventRaised += CallbackAnalyticsRaised;
    }

    private void CallbackAnalyticsRaised(object sender, VpnAnalyticsEventArgs e)
    {
        switch (e.AnalyticsType)
        {
            case LiberationVpnAnalyticsEventType.MagicDnsFailed:
                // StartNew does not await PublishAsync, so the event handler returns without
                // waiting for publishing to finish.
                Task.Factory.StartNew(() => _eventFacade.PublishAsync(new MagicDnsFailed(e.Value)));
                break;
            case LiberationVpnAnalyticsEventType.VpnTelioScheduledRestartNotFound:
                _crashReporting.SendException(new TelioException(e.Value), true, true);
                break;
            case LiberationVpnAnalyticsEventType.VpnTelioMeshnetError:
                _crashReporting.SendException(new TelioMeshnetException(e.Value), true, true);
                break;
            case LiberationVpnAnalyticsEventType.VpnTelioAdapterMonitorRetrySucceded:
                _crashReporting.SendException(new MonitorTelioAdapterRetrySuccessfulSetup(e.Value, string.Empty), true, true);
                break;
            default:
                break;
        }
    }
}
