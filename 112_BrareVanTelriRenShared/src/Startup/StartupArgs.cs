/*
 * Options bound by the CommandLineParser library: two optional, hidden URLs with short flags -u
 * and -f, each left null when not given.
 */
using CommandLine;

namespace BrareVan.TelriRen.Shared.Startup;

public class StartupArgs : IStartupArgs
{
    [Option('u', "lorberel-download-url", Required = false, Hidden = true)]
    public string LorbeRelDownloadUrl { get; set; }

    [Option('f', "feature-config-url", Required = false, Hidden = true)]
    public string FeatureConfigUrl { get; set; }

    public static IStartupArgs Empty => new StartupArgs();
}
