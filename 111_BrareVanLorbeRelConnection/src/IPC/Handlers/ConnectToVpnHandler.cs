/*
 * Turns a ConnectToVpnCommand into a ConnectionRequest and hands it to the connection manager,
 * awaiting its completion.
 */
using BrareVan.LorbeRel.Connection;
using BrareVan.LorbeRel.Connection.Contracts.Communication;
using BrareVan.LorbeRel.Connection.Contracts.Exceptions;
using BrareVan.LorbeRel.Connection.Contracts.Flow;

namespace BrareVan.LorbeRel.Connection.IPC.Handlers;

internal class ConnectToVpnHandler
: IVpnEventHandler<ConnectToVpnCommand>
{
    private IConnectionManager connectionManager;
    public ConnectToVpnHandler(IConnectionManager connectionManager)
    {
        this.connectionManager=connectionManager;
    }
    
    public async Task Handle(ConnectToVpnCommand message)
    {
        // The request is built from fixed values, an empty Sequence and ConnectEndlessly off, and
        // no field of the message is read.
        ConnectionRequest request=new ConnectionRequest(){
            Sequence = Array.Empty<ConnectionInfo>(),
            ConnectEndlessly = false,
        };
        await this.connectionManager.Handle(request).ConfigureAwait(false);
    }
}
