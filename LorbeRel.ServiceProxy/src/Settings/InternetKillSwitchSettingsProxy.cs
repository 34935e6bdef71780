using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.ServiceProxy.Settings;

/// <summary>The kill-switch settings as the app sends them over the pipe: app paths only.</summary>
public sealed class InternetKillSwitchSettingsProxy
{
    public bool IsEnabled { get; set; }
    public string[] WhitelistedApps { get; set; } = [];

    public InternetKillSwitchSettings Map()
        => new() { IsEnabled = IsEnabled, WhitelistedApps = Array.ConvertAll(WhitelistedApps, path => new WhitelistedApp(path)) };
}
