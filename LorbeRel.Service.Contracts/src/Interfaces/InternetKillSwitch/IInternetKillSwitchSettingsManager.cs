using LorbeRel.Service.Contracts.Models;

namespace LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;

public interface IInternetKillSwitchSettingsManager
{
    Task SetInternetKillSwitch(InternetKillSwitchSettings settings);

    Task PauseKillSwitch();

    Task UnpauseKillSwitch();
}
