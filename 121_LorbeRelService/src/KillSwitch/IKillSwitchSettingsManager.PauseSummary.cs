/*
 * Contract for pausing and unpausing the kill switch and for terminating apps.
 */
namespace LorbeRel.Service.KillSwitch;

public interface IKillSwitchSettingsManager
{
    bool IsPaused { get; }

    void TerminateAppsIfEnabled();
    void Pause();
    void Unpause();
}
