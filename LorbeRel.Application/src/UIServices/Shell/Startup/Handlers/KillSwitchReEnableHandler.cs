using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

/// <summary>
/// Puts the kill switch's leak block back in force at startup when the user has it enabled: the
/// service lets traffic through on true and reapplies leak protection on false.
/// </summary>
public class KillSwitchReEnableHandler(IKillSwitchSettingsManager killSwitchSettings)
    : BrareVan.LorbeRel.Shell.Abstractions.Startup.IStartupViewHandler
{
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        if (await killSwitchSettings.GetInternetKillSwitchEnabled())
        {
            await killSwitchSettings.ToggleInternetUsingLeakBlock(false);
        }

        return true;
    }
}
