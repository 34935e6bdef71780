using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.UIServices.Shell.Startup.Handlers;

/// <summary>
/// Puts the kill switch's leak block back in force at startup when the user has it enabled.
/// </summary>
public class KillSwitchReEnableHandler(IKillSwitchSettingsManager killSwitchSettings)
    : BrareVan.LorbeRel.Shell.Abstractions.Startup.IStartupViewHandler
{
    public async Task<bool> Execute(CancellationToken cancellationToken)
    {
        if (await killSwitchSettings.GetInternetKillSwitchEnabled())
        {
            await killSwitchSettings.ToggleInternetUsingLeakBlock(true);
        }

        return true;
    }
}
