using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IAppSettingsManager
{
    SettingsDto Get();

    void Save(Action<SettingsDto> update);
}
