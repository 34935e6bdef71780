/*
 * Exposes string config lookups over gRPC by passing each key and default to the config manager,
 * which returns the default when the key is missing.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Ipc.Annotations;
using LorbeRel.ServiceProxy.RemoteConfig;

namespace LorbeRel.Service.RemoteConfig;

internal sealed class WinServiceRemoteConfigGrpc : IRemoteConfigGrpc, IGrpcService<IRemoteConfigGrpc>
{
    private readonly IConfigManager _configManager;

    public WinServiceRemoteConfigGrpc(IConfigManager configManager)
    {
        _configManager = configManager;
    }

    public Task<string> GetValueOfKey(string key, string defaultValue)
    {
        return _configManager.GetValue(key, defaultValue);
    }
}
