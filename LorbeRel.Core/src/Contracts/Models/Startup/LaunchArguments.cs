using CommandLine;

namespace LorbeRel.Core.Contracts.Models.Startup;

public class LaunchArguments
{
    [Option("accept-data-consent", Required = false, Hidden = true)]
    public bool AcceptDataConsent { get; set; }
}
