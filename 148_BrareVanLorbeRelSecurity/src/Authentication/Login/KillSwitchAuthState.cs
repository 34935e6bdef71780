/*
 * Wraps the kill switch settings manager. DisableKillSwitch first asks whether the internet kill
 * switch is enabled and asks the manager to disable it temporarily only in that case; otherwise it
 * just logs at debug level.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Settings;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public class KillSwitchAuthState(IKillSwitchSettingsManager killSwitchSettingsManager, ILogger<KillSwitchAuthState> logger) : IKillSwitchAuthState
{
    public async Task DisableKillSwitch()
    {
        if (await IsInternetKillSwitchEnabled().ConfigureAwait(false))
        {
            logger.LogInformation("Disabling Kill switch");
            await killSwitchSettingsManager.TemporarilyDisableKillSwitch();
        }
        else
        {
            logger.LogDebug("Disabling Kill switch not applicable");
        }
    }

    public Task<bool> IsInternetKillSwitchEnabled()
        => killSwitchSettingsManager.GetInternetKillSwitchEnabled();
}
