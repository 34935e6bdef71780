/*
 * Handles ReconnectToVpnCommand by completing at once, without reading the message or calling any
 * other service.
 */
using BrareVan.LorbeRel.Connection.Contracts.Communication;

namespace BrareVan.LorbeRel.Connection.IPC.Handlers;

internal class ReconnectToVpnHandler
    : IVpnEventHandler<ReconnectToVpnCommand>
{
    public async Task Handle(ReconnectToVpnCommand message)
    {
        await Task.CompletedTask.ConfigureAwait(false);
    }
}
