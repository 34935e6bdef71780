namespace LorbeRel.Core.Interfaces.Settings;

public interface IKillSwitchSettingsManager
{
    Task<bool> GetInternetKillSwitchEnabled();

    Task TemporarilyDisableKillSwitch();

    Task ToggleInternetUsingLeakBlock(bool enabled);
}
