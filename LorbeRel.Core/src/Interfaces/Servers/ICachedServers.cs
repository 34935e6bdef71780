using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers;

public interface ICachedServers
{
    Task<IEnumerable<ServerDescription>> Servers();

    Task RemoveServerFromCache(int serverId);
}
