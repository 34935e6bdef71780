/*
 * Legacy asynchronous entry points to connect, disconnect, quick-connect and reconnect the VPN.
 * The interface and every member are marked obsolete, so each use is flagged, and each member's
 * attribute names the event to publish through EventFacade instead. Connect takes UI connect
 * parameters, and Disconnect carries analytics data about the disconnect.
 */
namespace BrareVan.LorbeRel.Vpn.Services;

using global::LorbeRel.Core.Models.Analytics;
using global::LorbeRel.Core.Models.UiStates;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using System;
using System.Threading.Tasks;

[Obsolete("This will no longer exist in the future. Currently needed as part of an intermediate phase while moving connection logic to service. Until then, see methods for correct usage.")]
internal interface IVpnConnectionController
{
    [Obsolete("Will be removed once connection logic is moved to service, use `EventFacade.Publish(new LegacyConnectionRequested())` instead")]
    Task Connect(UiConnectParameters uiConnectParameters);

    [Obsolete("Will be removed once connection logic is moved to service, use `EventFacade.Publish(new LegacyDisconnectRequested())` instead")]
    Task Disconnect(DisconnectAnalyticsData disconnectAnalyticsData);

    /// <summary>
    /// calledFrom is a string that names the caller. This is the only member here with the Async
    /// suffix.
    /// </summary>
    [Obsolete("Will be removed once connection logic is moved to service, use `EventFacade.Publish(new LegacyQuickConnectRequested())` instead")]
    Task QuickConnectAsync(string calledFrom);

    [Obsolete("Will be removed once connection logic is moved to service, use `EventFacade.Publish(new LegacyReconnectRequested())` instead")]
    Task Reconnect(VpnReconnectRequested reconnectRequest);
}
