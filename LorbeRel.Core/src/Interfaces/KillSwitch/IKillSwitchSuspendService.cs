namespace LorbeRel.Core.Interfaces.KillSwitch;

public interface IKillSwitchSuspendService
{
    Task PauseForNextDisconnect();
}
