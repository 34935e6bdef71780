namespace LorbeRel.ServiceProxy.RemoteConfig;

public interface IRemoteConfigGrpc
{
    Task<string> GetValueOfKey(string key, string defaultValue);
}
