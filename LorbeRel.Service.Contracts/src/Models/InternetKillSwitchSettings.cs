namespace LorbeRel.Service.Contracts.Models;

/// <summary>An app let through the internet kill switch; equal paths are the same app.</summary>
public sealed record WhitelistedApp(string Path);

public sealed class InternetKillSwitchSettings
{
    public bool IsEnabled { get; set; }
    public WhitelistedApp[] WhitelistedApps { get; set; } = [];
}
