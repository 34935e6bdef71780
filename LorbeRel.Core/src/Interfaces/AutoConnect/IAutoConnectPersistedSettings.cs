using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.AutoConnect;

public interface IAutoConnectPersistedSettings
{
    Task<AutoConnectType[]> GetSelectedAutoConnectTypes();
}
