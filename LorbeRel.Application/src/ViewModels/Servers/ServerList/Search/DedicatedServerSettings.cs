namespace LorbeRel.Application.ViewModels.Servers.ServerList.Search;

/// <summary>
/// Bound from the "DedicatedServer" section: where an expired dedicated server is renewed.
/// </summary>
public class DedicatedServerSettings
{
    public const string SectionName = "DedicatedServer";

    public string RenewUrl { get; set; } = string.Empty;
}
