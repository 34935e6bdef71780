namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

public enum ExecuteAction
{
    Start,
    Stop,
    Pause,
    Resume,
    Disable,
    TurnOn,
    Turn_On,
    StartByUserSettings,
}
