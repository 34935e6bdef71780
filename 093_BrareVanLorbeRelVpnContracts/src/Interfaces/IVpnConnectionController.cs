/*
 * Declares awaitable VPN connection operations; each returns a Task and takes a single argument.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionController
{
    Task Connect(UiConnectParameters uiConnectParameters);

    Task Disconnect(DisconnectAnalyticsData disconnectAnalyticsData);

    /// <summary>
    /// The only operation here that takes a bare string rather than a typed parameter object.
    /// </summary>
    Task QuickConnectAsync(string calledFrom);

    Task Reconnect(VpnReconnectRequested reconnectRequest);
}
