using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface IRecommendedServer
{
    Task<ServerDescription> GetRecommendedServer();
}
