using System.IO;
using System.Linq;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.Network.FirewallV2.Interfaces;
using BrareVan.LorbeRel.Diagnostics.Common;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs.Abstract;
using BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

namespace BrareVan.LorbeRel.Diagnostics.Internal.Reset;

/// <summary>
/// Removes the kill switch's WFP filters and turns the kill switch off in the service's settings
/// files that hold it.
/// </summary>
public class KillSwitchReset(
    ILogger<KillSwitchReset> logger,
    IWfpLeakBlockAndKillSwitch killSwitch,
    ISqliteSettings sqliteSettings) : IKillSwitchReset
{
    private const string KillSwitchEnabledKey = "InternetKillSwitch:IsEnabled";

    public void ResetKillSwitchFunctionality()
    {
        killSwitch.Unregister();
        logger.LogInformation("Kill switch filters removed");
    }

    public void ResetKillSwitchSettings()
    {
        if (!Directory.Exists(Paths.ServiceUserSettingsFolder))
        {
            return;
        }

        foreach (var file in Directory.GetFiles(Paths.ServiceUserSettingsFolder))
        {
            if (sqliteSettings.GetKeys(file)?.Any(s => s.Key == KillSwitchEnabledKey) == true)
            {
                sqliteSettings.WriteSetting(file, new Setting { Key = KillSwitchEnabledKey, Value = "False" });
                logger.LogInformation("Kill switch turned off in {file}", file);
            }
        }
    }
}
