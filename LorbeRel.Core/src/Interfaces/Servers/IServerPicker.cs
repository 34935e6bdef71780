using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Core.Interfaces.Servers;

public interface IServerPicker
{
    Task<ServerDescription?> GetServerById(int serverId);
}
