/*
 * Turns each incoming VpnReconnect command into a published LegacyReconnectRequested event that
 * carries VpnReconnectRequested.Default. The constructor registers the handler on the command
 * target and Dispose removes it, so commands reach OnVpnReconnect only between construction and
 * disposal.
 */
using BrareVan.Communication.InProcess;
using BrareVan.Communication.InProcess.Extensions;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using System;
using System.Threading;
using System.Threading.Tasks;
using VpnReconnect = BrareVan.LorbeRel.LegacyConnection.Contracts.Requests.VpnReconnect;

namespace BrareVan.LorbeRel.Vpn.Services;

internal class ConnectionCommandHandler : IDisposable
{
    private readonly ICommandTarget _commandTarget;
    private readonly IEventFacade _eventFacade;

    public ConnectionCommandHandler(ICommandTarget commandTarget, IEventFacade eventFacade)
    {
        _commandTarget = commandTarget;
        _commandTarget.Add<VpnReconnect>(OnVpnReconnect);
        _eventFacade = eventFacade;
    }

    public void Dispose() => _commandTarget.Remove<VpnReconnect>();

    /// <summary>
    /// Completes when the publish completes; nothing from the incoming command is read.
    /// </summary>
    private Task OnVpnReconnect(VpnReconnect e, CancellationToken ct)
        => _eventFacade.PublishAsync(new LegacyReconnectRequested(VpnReconnectRequested.Default));
}
