/*
 * Contract for handling a connection request and disconnecting, both asynchronously.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts.Communication;

namespace BrareVan.LorbeRel.Connection;

internal interface IConnectionManager
{
    Task Handle(ConnectionRequest request);

    Task Disconnect();
}
