using BrareVan.LorbeRel.Connection.Contracts.Communication;

namespace BrareVan.LorbeRel.Connection.IPC.Handlers;

internal class DisconnectFromVpnHandler
    : IVpnEventHandler<DisconnectFromVpnCommand>
{
    /// <summary>
    /// Completes at once without acting on the message.
    /// </summary>
    public async Task Handle(DisconnectFromVpnCommand message)
    {
        await Task.CompletedTask.ConfigureAwait(false);
    }
}
