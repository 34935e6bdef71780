/*
 * Supplies the update channel by reading it from the settings manager on every call, without
 * caching.
 */
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Service.Contracts.Interfaces.Settings;

namespace LorbeRel.Service.Settings;

public class UpdateChannelProvider : IUpdateChannelProvider
{
    private readonly ISettingsManager _settingsManager;

    public UpdateChannelProvider(ISettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
    }

    public string Get() => _settingsManager.GetUpdateChannel();
}
