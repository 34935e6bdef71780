/*
 * Asynchronously picks one best server for a technology and protocol, given any number of
 * features.
 */
using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.Servers;

public interface IServerProvider
{
    Task<IVpnServer> GetBestServer(
        ConnectionTechnology technology,
        ConnectionProtocol protocol,
        params IConnectionFeature[] features);
}
