using BrareVan.Infrastructure.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Services.Settings;

/// <summary> The user's meshnet choices in the user settings store; an unset downloads location is empty (callers fall back to the default folder). </summary>
public class MeshnetUserConfigStore(ISettings settings) : IMeshnetUserConfigStore
{
    public async Task<string> GetDownloadsLocation() => await settings.Get<string>("MeshnetDownloadsLocation") ?? string.Empty;

    public Task SetDownloadsLocation(string value) => settings.Write("MeshnetDownloadsLocation", value);

    public Task<bool> GetDownloadsLocationBannerShown() => settings.Get<bool>("MeshnetDownloadsLocationBannerShown");

    public Task SetDownloadsLocationBannerShown(bool value) => settings.Write("MeshnetDownloadsLocationBannerShown", value);

    public Task<bool> GetEnabled() => settings.Get<bool>("MeshnetEnabled");

    public Task SetEnabled(bool value) => settings.Write("MeshnetEnabled", value);

    public Task<bool> GetLearnMoreExpanded() => settings.Get<bool>("MeshnetLearnMoreExpanded");

    public Task SetLearnMoreExpanded(bool value) => settings.Write("MeshnetLearnMoreExpanded", value);

    public Task<bool> GetMultiUserTurnOffEnabled() => settings.Get<bool>("MeshnetMultiUserTurnOffEnabled");

    public Task SetMultiUserTurnOffEnabled(bool value) => settings.Write("MeshnetMultiUserTurnOffEnabled", value);

    public Task<bool> GetSafetyBasicsAccepted() => settings.Get<bool>("MeshnetSafetyBasicsAccepted");

    public Task SetSafetyBasicsAccepted(bool value) => settings.Write("MeshnetSafetyBasicsAccepted", value);

    public Task<bool> GetTrafficRoutingDisclaimerShown() => settings.Get<bool>("MeshnetTrafficRoutingDisclaimerShown");

    public Task SetTrafficRoutingDisclaimerShown(bool value) => settings.Write("MeshnetTrafficRoutingDisclaimerShown", value);

    public Task<bool> GetWindowsContextMenuEnabled() => settings.Get<bool>("MeshnetWindowsContextMenuEnabled");

    public Task SetWindowsContextMenuEnabled(bool value) => settings.Write("MeshnetWindowsContextMenuEnabled", value);
}
