using LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Servers;

/// <summary>
/// The known server with the lowest load; an empty description (no location) while no server is known.
/// </summary>
public class RecommendedServer(ICachedServers servers) : IRecommendedServer
{
    public async Task<ServerDescription> GetRecommendedServer() =>
        (await servers.Servers()).MinBy(s => s.MetaData.Load) ?? new ServerDescription();
}
