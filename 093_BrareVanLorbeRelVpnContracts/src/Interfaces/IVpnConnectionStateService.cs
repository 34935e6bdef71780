using System;
using System.Threading.Tasks;

using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Models.Vpn;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionStateService
{
    /// <summary>
    /// Returns the current connection state of the VPN connection.
    /// </summary>
    VpnConnectionState CurrentState { get; }

    /// <summary>
    /// Returns the current VPN state.
    /// </summary>
    VpnState VpnState { get; }

    /// <summary>
    /// Gets the active server connection.
    /// </summary>
    ServerDescription? ActiveServer { get; }

    /// <summary>
    /// Gets the UI connection parameters used for the current connection.
    /// </summary>
    UiConnectParameters? ConnectionParameters { get; }

    /// <summary>
    /// Indicates whether the VPN connection is active.
    /// </summary>
    bool IsActive { get; }

    /// <summary>
    /// Takes a country id and answers only for the active connection.
    /// </summary>
    bool IsActiveInCountry(int countryId);

    bool IsActiveInCity(int cityId);

    /// <summary>
    /// True while a retry is under way rather than a first connect.
    /// </summary>
    bool IsInRetryCycle();

    /// <summary>
    /// forceNotify sends a notification even when nothing has changed; connection id and parameters
    /// are optional.
    /// </summary>
    void UpdateState(
        VpnState state,
        ServerDescription server,
        Guid? connectionId = null,
        UiConnectParameters? parameters = null,
        bool forceNotify = false);

    /// <summary>
    /// Synchronizes the internal state with the VPN service.
    /// </summary>
    Task Synchronize(bool force = false);
}
