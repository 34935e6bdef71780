using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.ViewModels.Connection.Dashboard.ViewModels.States;
using LorbeRel.Core.Models.Vpn;

namespace LorbeRel.Application.ViewModels.Connection.Dashboard.Services.State;

/// <summary>
/// Reconnecting while the VPN reports a reconnect or retries the connection; otherwise disconnected.
/// </summary>
public class ConnectionStateService(IVpnConnectionStateService vpn) : IConnectionStateService, IConnectionState
{
    public IConnectionState State => this;

    ConnectionState IConnectionState.State =>
        vpn.VpnState == VpnState.Reconnecting || vpn.IsInRetryCycle() ? ConnectionState.Reconnecting : ConnectionState.Disconnected;
}
