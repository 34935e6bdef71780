/*
 * Turns connect and disconnect requests into analytics traffic on two channels: notifications
 * raised on the messaging bus and UI click events published through the event facade. The connect
 * path works out an action key from the connection type and builds a parent name and key from the
 * connect origin. It then emits a fixed sequence of notifications, which meshnet origins and
 * unmapped origins cut short. The disconnect path picks its notifications by disconnect origin.
 * The reconnect case first reads the active server from the connection state service and reports
 * its details before the disconnect intent.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.FendaTo.BridaLia;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Models;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Notifications.Meshnet.ConnectToDevice;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using ServerInfo = BrareVan.FendaTo.BridaLia.ServerInfo;
using BrareVan.LorbeRel.Vpn.Analytics;

namespace BrareVan.LorbeRel.Vpn.Services;

internal class ConnectionAnalyticService : IConnectionAnalyticService
{
    /// <summary>
    /// Sent as the click event's value only when the queried server group is Dedicated; every other
    /// group sends null.
    /// </summary>
    private const string DedicatedIpEventValue = "Dedicated IP";
    private readonly ILogger<ConnectionAnalyticService> _log;
    private readonly IMessagingBus _messagingBus;
    private readonly IEventFacade _eventFacade;
    private readonly IVpnConnectionStateService _vpnConnectionStateService;

    public ConnectionAnalyticService(IMessagingBus messagingBus,
        IEventFacade eventFacade,
        IVpnConnectionStateService vpnConnectionStateService,
        ILogger<ConnectionAnalyticService> log)
    {
        _log = log;
        _messagingBus = messagingBus;
        _eventFacade = eventFacade;
        _vpnConnectionStateService = vpnConnectionStateService;
    }

    /// <summary>
    /// Emits the connect-side analytics, in order: flow start, the meshnet early exit, the click
    /// notification, the UI click event, then the snooze-resume notification. Only the two awaited
    /// bus calls are guarded, and only against PipeInvalidOperationException; any other exception
    /// from them reaches the caller.
    /// </summary>
    public async Task RaiseConnectionIntentAnalytics(UiConnectParameters connectParameters, DateTime connectionIntentTime)
    {
        // Without analytics data nothing is emitted at all, not even the flow-start notification.
        if (connectParameters.AnalyticsData is null)
        {
            _log.LogWarning("{RaiseConnectionIntentAnalytics} ConnectAnalyticsData is null", nameof(RaiseConnectionIntentAnalytics));
            return;
        }

        // Computed before the origin is inspected, so meshnet origins also pay for it even though
        // they return before it is used.
        var analyticKey = GetAnalyticsActionTypeByConnectionType(connectParameters.ConnectionType);

        // A new flow starts on a first attempt, or on a retry that asks for one. For example,
        // Retry=true with InitiateNewFlow=false skips the flow-start notification, while
        // Retry=true with InitiateNewFlow=true raises it.
        if (!connectParameters.Retry || connectParameters.InitiateNewFlow)
        {
            try
            {
                await _messagingBus.RaiseEvent(new ConnectionFlowInitiated(connectionIntentTime));
            }
            catch (PipeInvalidOperationException ex)
            {
                _log.LogError(ex, "ConnectionFlowInitiated command threw exception!");
            }
        }

        // The presence of AnalyticsSource picks the builder. The new builder always takes its
        // parent name from that source, while the old builder maps the origin to fixed names. Both
        // receive isAutoConnect=false, so Auto is true only for AutoConnect, or follows AutoPause
        // for AlwaysOnAutoConnectIdleTimeout.
        var analyticsParameters = connectParameters.AnalyticsData!.AnalyticsSource != null ?
            GetAnalyticsParameters(connectParameters.AnalyticsData, analyticKey, false) :
            GetAnalyticsParametersOld(connectParameters.AnalyticsData, analyticKey, false);

        switch (connectParameters.AnalyticsData!.Origin)
        {
            // An auto-connect coming out of a pause publishes the resume click here and then falls
            // through to the remaining steps, unlike the meshnet cases.
            case ConnectOrigin.AutoConnect:
                if (connectParameters.AnalyticsData.ConnectionFromPause == true)
                {
                    _eventFacade.PublishAndForget(new UiConnectionClicked("connect_auto_resume"));
                }
                break;
            // Meshnet device connections raise only their attempt notification, without awaiting
            // it, and return. The click notification, the UI click event and the snooze-resume
            // notification are never sent for them.
            case ConnectOrigin.MeshnetConnectDevice:
            case ConnectOrigin.MeshnetConnectDeviceDefaultGateway:
                _messagingBus.RaiseEvent(new MeshnetConnectionToDeviceAttemptNotification(connectionIntentTime)).SafeIgnore(_log);
                return;
        }

        // Only the old builder ever sets NoParametersSet, for Unknown or unmapped origins. Such a
        // request stops here, after the flow-start notification but before the click notification.
        if (analyticsParameters.NoParametersSet)
        {
            _log.LogWarning("{RaiseConnectionIntentAnalytics} NoParametersSet is true", nameof(RaiseConnectionIntentAnalytics));
            return;
        }

        try
        {
            // Sent for every request that reaches this point, including retries and auto-connects.
            await _messagingBus.RaiseEvent(new UiConnectionClickNotification(connectionIntentTime, connectParameters.ProtocolServerCount)).ConfigureAwait(false);
        }
        catch (PipeInvalidOperationException ex)
        {
            _log.LogError(
                "UiConnectionClickNotification command threw exception: {PipeInvalidOperationException}",
                ex);
        }

        // The UI click event is limited to first attempts from origins outside this list. For
        // example, a first QuickConnect without AnalyticsSource publishes parent
        // "dashboard_screen" with key "quick_connect", while any retry or a search connect
        // publishes nothing here.
        if (connectParameters.AnalyticsData.Origin != ConnectOrigin.RecentConnectDashboard &&
            connectParameters.AnalyticsData.Origin != ConnectOrigin.ConnectViaSearch &&
            connectParameters.AnalyticsData.Origin != ConnectOrigin.Meshnet &&
            connectParameters.AnalyticsData.Origin != ConnectOrigin.AutoConnect &&
            connectParameters.AnalyticsData.Origin != ConnectOrigin.AlwaysOnAutoConnectIdleTimeout &&
            connectParameters.AnalyticsData.Origin != ConnectOrigin.FeatureOnboardedToggle &&
            connectParameters.AnalyticsData.Origin != ConnectOrigin.ConnectFromOnboarding &&
            !connectParameters.Retry)
        {
            var eventValue = connectParameters.Query.ServerGroup == ServerGroup.Dedicated ? DedicatedIpEventValue : null;
            _eventFacade.PublishAsync(new UiConnectionClicked(analyticsParameters.ParentName, analyticsParameters.AnalyticKey, eventValue))
                .SafeIgnore(_log);
        }

        // Runs after, and independently of, the click checks above. An auto-resume from pause
        // therefore produces both the "connect_auto_resume" click and this snooze-resume
        // notification.
        if (connectParameters.AnalyticsData.ConnectionFromPause)
        {
            _messagingBus
                .RaiseEvent(new SnoozeResumeNotification(connectParameters.AnalyticsData.AutoPause, connectParameters.AnalyticsData.PauseInitialDuration))
                .SafeIgnore(_log);
        }
    }

    /// <summary>
    /// ParentName is always the caller's AnalyticsSource. Only Auto, and the key for search, vary
    /// by origin. A search connect uses the fixed key "connect_from_search" in place of the
    /// type-derived key. NoParametersSet is never set here, so every origin is treated as mapped.
    /// </summary>
    private static ConnectionAnalyticsParameters GetAnalyticsParameters(ConnectAnalyticsData connectParametersAnalyticsData, string analyticKey, bool isAutoConnect)
    {
        var analyticsParameters = new ConnectionAnalyticsParameters();

        switch (connectParametersAnalyticsData.Origin)
        {
            case ConnectOrigin.ConnectViaSearch:
                analyticsParameters.AnalyticKey = "connect_from_search";
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.ParentName = connectParametersAnalyticsData.AnalyticsSource;
                break;
            case ConnectOrigin.AutoConnect:
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.Auto = true;
                analyticsParameters.ParentName = connectParametersAnalyticsData.AnalyticsSource;
                break;
            case ConnectOrigin.AlwaysOnAutoConnectIdleTimeout:
                analyticsParameters.AnalyticKey = analyticKey;
                // The pause flag doubles as the auto flag for the idle-timeout reconnect.
                analyticsParameters.Auto = connectParametersAnalyticsData.AutoPause;
                analyticsParameters.ParentName = connectParametersAnalyticsData.AnalyticsSource;
                break;
            default:
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.ParentName = connectParametersAnalyticsData.AnalyticsSource;
                break;
        }

        return analyticsParameters;
    }

    /// <summary>
    /// Accepts null analytics data, which is treated as Unknown. Each listed origin gets a fixed
    /// parent name, and most keep the type-derived key.
    /// </summary>
    private static ConnectionAnalyticsParameters GetAnalyticsParametersOld(ConnectAnalyticsData? connectParametersAnalyticsData, string analyticKey, bool isAutoConnect)
    {
        var analyticsParameters = new ConnectionAnalyticsParameters();
        var origin = connectParametersAnalyticsData?.Origin ?? ConnectOrigin.Unknown;

        switch (origin)
        {
            case ConnectOrigin.CommandLineConnect:
            case ConnectOrigin.CommandLineQuickConnect:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "command_line";
                break;
            case ConnectOrigin.JumpListConnect:
            case ConnectOrigin.JumpListQuickConnect:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "jump_list";
                break;
            case ConnectOrigin.RecentConnectSidePanel:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "recent_sidepanel";
                break;
            case ConnectOrigin.RecentConnectDashboard:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "recent_dashboard";
                break;
            case ConnectOrigin.QuickConnectSidePanel:
            case ConnectOrigin.CountrySidePanel:
            case ConnectOrigin.CategorySidePanel:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "sidepanel";
                break;
            case ConnectOrigin.QuickConnect:
            case ConnectOrigin.CountryDashboard:
            case ConnectOrigin.CategoryDashboard:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "dashboard_screen";
                break;
            case ConnectOrigin.ConnectViaSearch:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.ParentName = "sidepanel";
                analyticsParameters.AnalyticKey = "connect_from_search";
                break;
            case ConnectOrigin.ConnectViaSearchDashboard:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.ParentName = "dashboard_screen";
                analyticsParameters.AnalyticKey = "connect_from_search";
                break;
            case ConnectOrigin.ConnectFromOnboarding:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "connect_from_onboarding";
                break;
            case ConnectOrigin.CountryAppPanel:
            case ConnectOrigin.CategoryAppPanel:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                // App-panel connects use the caller's custom name, which may be null.
                analyticsParameters.ParentName = connectParametersAnalyticsData?.CustomAnalyticName;
                break;
            case ConnectOrigin.RecentConnectsViaMap:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "map";
                break;
            // Both automatic origins send no parent name. Auto is forced true here, but for the
            // idle timeout it comes from AutoPause, defaulting to false when the data is null.
            case ConnectOrigin.AutoConnect:
                analyticsParameters.Auto = true;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = null;
                break;
            case ConnectOrigin.AlwaysOnAutoConnectIdleTimeout:
                analyticsParameters.Auto = connectParametersAnalyticsData?.AutoPause ?? false;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = null;
                break;
            case ConnectOrigin.FeatureOnboardedToggle:
                analyticsParameters.Auto = isAutoConnect;
                analyticsParameters.AnalyticKey = analyticKey;
                analyticsParameters.ParentName = "connect_from_protect_lite";
                break;
            // Unknown and any origin not listed leave the key and parent unset and flag the
            // result. The connect path then stops before the click notification.
            case ConnectOrigin.Unknown:
            default:
                analyticsParameters.NoParametersSet = true;
                break;
        }

        return analyticsParameters;
    }

    /// <summary>
    /// Maps the connection type to the action key used by most origins. Several types share a key;
    /// for example, TypeServerPicker and TypeCity both give "connect_to_category". A null type or
    /// any unlisted type yields an empty string rather than failing.
    /// </summary>
    private static string GetAnalyticsActionTypeByConnectionType(ConnectionType? connectionType)
    {
        return connectionType switch
        {
            ConnectionType.Country or ConnectionType.TypeAverageServerLoad => "connect_to_country",
            ConnectionType.City => "connect_to_city",
            ConnectionType.Category or ConnectionType.Type or ConnectionType.TypeCity => "connect_to_category",
            ConnectionType.TypeServerPicker => "connect_to_category",
            ConnectionType.Quick => "quick_connect",
            ConnectionType.PeerDevice => "connect_to_peer",
            _ => string.Empty,
        };
    }

    /// <summary>
    /// Emits disconnect analytics chosen by origin. Origins not listed produce nothing. Only the
    /// ReconnectFlow branch awaits its bus calls, so only its failures reach the caller; every
    /// other branch starts its notifications without waiting for them.
    /// </summary>
    public async Task RaiseDisconnectAnalytics(DisconnectAnalyticsData disconnectAnalyticsData)
    {
        switch (disconnectAnalyticsData.Origin)
        {
            case DisconnectOrigin.MeshnetDisableMeshnet:
                _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore(_log);
                // Meshnet disable is the only origin whose click event takes its parent name from
                // the caller's data.
                _eventFacade.PublishAndForget(new UiConnectionClicked(disconnectAnalyticsData.AnalyticsItemName, "disconnect", null));
                break;

            // Trusted-network auto-disconnect raises its own notification instead of the general
            // disconnect intent.
            case DisconnectOrigin.AutoConnectOnTrustedNetworks:
                _messagingBus.RaiseEvent(new AutoConnectOnTrustedWifiDisconnectNotification()).SafeIgnore(_log);
                break;

            case DisconnectOrigin.TrayDisconnect:
                _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore(_log);
                _eventFacade.PublishAndForget(new UiConnectionClicked("tray", "disconnect"));
                break;

            case DisconnectOrigin.CommandLineDisconnect:
                _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore(_log);
                _eventFacade.PublishAndForget(new UiConnectionClicked("command_line", "disconnect"));
                break;

            case DisconnectOrigin.JumpListDisconnect:
                _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore(_log);
                SendDisconnectIfFromJumpList();
                break;

            // The recent-item jump-list disconnect publishes the click event but no disconnect
            // intent notification.
            case DisconnectOrigin.JumpListRecentDisconnect:
                SendDisconnectIfFromJumpList();
                break;

            // Passes the adapter-failure flag through, so a timeout caused by the adapter is
            // reported as such in the intent.
            case DisconnectOrigin.ConnectionTimeout:
                _messagingBus
                    .RaiseEvent(new UiDisconnectIntentNotification(isTelioAdapterIssue: disconnectAnalyticsData.TelioAdapterFailure)).SafeIgnore(_log);
                break;
            case DisconnectOrigin.MeshnetDisconnectDevice:
            case DisconnectOrigin.CancelConnectingSidePanel:
            case DisconnectOrigin.Disconnect:
            case DisconnectOrigin.DisconnectPause:
                _messagingBus.RaiseEvent(new UiDisconnectIntentNotification()).SafeIgnore(_log);
                break;
            case DisconnectOrigin.ReconnectFlow:
                // Snapshot of the active server taken before the disconnect intent is raised, so
                // the server info update goes out first while the server is still known.
                var activeServer = _vpnConnectionStateService.ActiveServer;
                if (activeServer is not null)
                {
                    // Only city, country code, public key, first category and IP are filled in;
                    // all remaining ServerInfo arguments are left at their defaults.
                    await _messagingBus.RaiseEvent(new ConnectionServerInfoUpdateNotification(
                        new ServerInfo(
                            activeServer.MetaData.CityName,
                            activeServer.MetaData.CountryCode,
                            activeServer.ServerConnectRelatedInfo.PublicKey,
                            activeServer.MetaData.Categories.FirstOrDefault().AsMooseServerGroup(),
                            activeServer.ServerConnectRelatedInfo.Ip,
                            default, default, default, default, default, default)));
                }
                else
                {
                    _log.LogWarning("RaiseDisconnectAnalytics: ServiceMissMatchVersion couldn't find active server information");
                }
                // Raised even when no active server was found, so the reconnect flow always
                // reports the intent.
                await _messagingBus.RaiseEvent(new UiDisconnectIntentNotification());

                break;
        }
    }

    /// <summary>
    /// Shared by both jump-list disconnect origins to publish the same "jump_list" disconnect
    /// click.
    /// </summary>
    private void SendDisconnectIfFromJumpList()
    {
        _eventFacade.PublishAndForget(new UiConnectionClicked("jump_list", "disconnect"));
    }
}
