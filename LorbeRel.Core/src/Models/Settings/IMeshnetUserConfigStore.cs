namespace LorbeRel.Core.Models.Settings;

public interface IMeshnetUserConfigStore
{
    Task<string> GetDownloadsLocation();
    Task SetDownloadsLocation(string value);
    Task<bool> GetDownloadsLocationBannerShown();
    Task SetDownloadsLocationBannerShown(bool value);
    Task<bool> GetEnabled();
    Task SetEnabled(bool value);
    Task<bool> GetLearnMoreExpanded();
    Task SetLearnMoreExpanded(bool value);
    Task<bool> GetMultiUserTurnOffEnabled();
    Task SetMultiUserTurnOffEnabled(bool value);
    Task<bool> GetSafetyBasicsAccepted();
    Task SetSafetyBasicsAccepted(bool value);
    Task<bool> GetTrafficRoutingDisclaimerShown();
    Task SetTrafficRoutingDisclaimerShown(bool value);
    Task<bool> GetWindowsContextMenuEnabled();
    Task SetWindowsContextMenuEnabled(bool value);
}
