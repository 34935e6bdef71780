/*
 * Sends VPN connection commands as events on a pub/sub event source. Each of the five public
 * commands forwards its argument unchanged to the shared generic Send, which awaits the publish.
 * If publishing fails, Send logs the failure and rethrows, so the caller still gets the original
 * exception.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Communication;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Services;

internal sealed class VpnConnectionControllerV2 : IVpnConnectionControllerV2
{
    private readonly IEventSource _eventSource;
    private readonly ILogger<VpnConnectionControllerV2> _logger;

    public VpnConnectionControllerV2(IEventSource eventSource, ILogger<VpnConnectionControllerV2> logger)
    {
        _eventSource = eventSource;
        _logger = logger;
    }

    /// <summary>
    /// The VpnEvent constraint limits Send to VPN events, so each command type is passed through
    /// without a cast.
    /// </summary>
    private async Task Send<T>(T command, CancellationToken ct) where T : VpnEvent
    {
        try
        {
            await _eventSource.Publish(command, ct);
        }
        catch (Exception e)
        {
            // nameof(VpnEvent) is the literal "VpnEvent", so the message names the base type
            // rather than the concrete command that failed; the exception attached to the log
            // carries the details.
            _logger.LogError(e, "Error sending " + nameof(VpnEvent));
            // A bare throw rethrows the original exception with its stack trace intact, so logging
            // here does not hide the failure from the caller.
            throw;
        }
    }

    public async Task Connect(ConnectToVpnCommand command, CancellationToken ct)
        => await Send(command, ct);

    public async Task QuickConnect(QuickConnectToVpnCommand command, CancellationToken ct)
        => await Send(command, ct);

    public async Task AutoConnect(AutoConnectToVpnCommand command, CancellationToken ct)
        => await Send(command, ct);

    public async Task Reconnect(ReconnectToVpnCommand command, CancellationToken ct)
        => await Send(command, ct);

    public async Task Disconnect(DisconnectFromVpnCommand command, CancellationToken ct)
        => await Send(command, ct);
}
