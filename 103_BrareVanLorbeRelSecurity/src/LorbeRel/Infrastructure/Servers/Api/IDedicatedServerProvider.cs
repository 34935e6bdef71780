using LorbeRel.Infrastructure.Servers.Api.DedicatedServers.Responses;

namespace LorbeRel.Infrastructure.Servers.Api;

/// <summary>
/// Lists the user's dedicated servers from the service API.
/// </summary>
public interface IDedicatedServerProvider
{
    Task<DedicatedServer[]> GetAll(CancellationToken ct);
}
