/*
 * Contract for terminating configured apps when enabled, with a pause flag that can suppress
 * termination.
 */
namespace LorbeRel.Service.KillSwitch;

public interface IKillSwitchSettingsManager
{
    bool IsPaused { get; }

    void TerminateAppsIfEnabled();

    void Pause();

    void Unpause();
}
