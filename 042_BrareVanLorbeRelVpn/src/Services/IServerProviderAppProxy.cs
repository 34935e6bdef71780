/*
 * Proxy with a single method that forwards a server provider request asynchronously and returns
 * its response.
 */
namespace BrareVan.LorbeRel.Vpn.Services;

using BrareVan.LorbeRel.Connection.Contracts.Proxy;
using System.Threading.Tasks;

public interface IServerProviderAppProxy
{
    Task<ServerProviderResponse> HandleServiceRequest(ServerProviderRequest request);
}
