using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.Providers.OpenVpn.Models;

/// <summary>
/// OpenVPN management states. The base states keep the Ids of <see cref="ProviderState"/>, so the provider
/// translates them as they are; the OpenVPN-only states carry their own Ids.
/// </summary>
public class OpenVpnState(Guid id, string name) : ProviderState(id, name)
{
    public static new readonly OpenVpnState Init = new(ProviderState.Init.Id, ProviderState.Init.Name);
    public static new readonly OpenVpnState Connecting = new(ProviderState.Connecting.Id, ProviderState.Connecting.Name);
    public static new readonly OpenVpnState Connected = new(ProviderState.Connected.Id, ProviderState.Connected.Name);
    public static new readonly OpenVpnState Disconnecting = new(ProviderState.Disconnecting.Id, ProviderState.Disconnecting.Name);
    public static new readonly OpenVpnState Disconnected = new(ProviderState.Disconnected.Id, ProviderState.Disconnected.Name);
    public static new readonly OpenVpnState Failed = new(ProviderState.Failed.Id, ProviderState.Failed.Name);
    public static readonly OpenVpnState Waiting = new(Guid.Parse("0be70001-0000-4000-8000-000000000001"), nameof(Waiting));
    public static readonly OpenVpnState Authenticated = new(Guid.Parse("0be70001-0000-4000-8000-000000000002"), nameof(Authenticated));
    public static readonly OpenVpnState GetConfig = new(Guid.Parse("0be70001-0000-4000-8000-000000000003"), nameof(GetConfig));
    public static readonly OpenVpnState AssignIp = new(Guid.Parse("0be70001-0000-4000-8000-000000000004"), nameof(AssignIp));
    public static readonly OpenVpnState Reconnecting = new(Guid.Parse("0be70001-0000-4000-8000-000000000005"), nameof(Reconnecting));
    public static readonly OpenVpnState Unknown = new(Guid.Parse("0be70001-0000-4000-8000-000000000006"), nameof(Unknown));
}
