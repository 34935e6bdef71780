/*
 * Command-based connection control with five asynchronous operations: connect, quick connect, auto
 * connect, reconnect and disconnect. Each takes its own command type plus a cancellation token.
 */
namespace BrareVan.LorbeRel.Vpn.Services;

using BrareVan.LorbeRel.Connection.Contracts.Communication;
using System.Threading;
using System.Threading.Tasks;

internal interface IVpnConnectionControllerV2
{
    Task Connect(ConnectToVpnCommand command, CancellationToken ct);
    Task QuickConnect(QuickConnectToVpnCommand command, CancellationToken ct);
    Task AutoConnect(AutoConnectToVpnCommand command, CancellationToken ct);
    Task Reconnect(ReconnectToVpnCommand command, CancellationToken ct);
    Task Disconnect(DisconnectFromVpnCommand command, CancellationToken ct);
}
