/*
 * Async contract asking for servers that match a technology, a protocol and any number of
 * features; despite the singular name it returns a read-only collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Connection.Contracts;
using BrareVan.LorbeRel.Connection.Contracts.Models;
using BrareVan.LorbeRel.Connection.Contracts.Servers;

namespace BrareVan.LorbeRel.Connection.Servers;

public interface IServerProviderServiceProxy
{
    Task<IReadOnlyCollection<IVpnServer>> GetBestServer(ConnectionTechnology technology, ConnectionProtocol protocol,
        params IConnectionFeature[] features);
}
