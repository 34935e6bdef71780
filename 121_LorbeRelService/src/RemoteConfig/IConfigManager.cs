using System.Threading.Tasks;

namespace LorbeRel.Service.RemoteConfig;

public interface IConfigManager
{
    Task<string> GetValue(string key, string defaultValue);

    Task<int> GetValue(string key, int defaultValue);

    Task<T> GetValue<T>(string key, T defaultValue = default);
}
