using System.Threading.Tasks;

namespace LorbeRel.Service.RemoteConfig;

public interface IRemoteConfigProvider
{
    Task<ConfigResponse> GetRemoteConfigAsync();
}
