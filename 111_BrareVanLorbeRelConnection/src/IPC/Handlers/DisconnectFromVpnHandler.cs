using BrareVan.LorbeRel.Connection.Contracts.Communication;

namespace BrareVan.LorbeRel.Connection.IPC.Handlers;

internal class DisconnectFromVpnHandler(IConnectionManager connectionManager)
    : IVpnEventHandler<DisconnectFromVpnCommand>
{
    /// <summary>
    /// Shuts down the current flow, if any.
    /// </summary>
    public async Task Handle(DisconnectFromVpnCommand message)
    {
        await connectionManager.Disconnect().ConfigureAwait(false);
    }
}
