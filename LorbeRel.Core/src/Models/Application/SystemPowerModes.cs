namespace LorbeRel.Core.Models.Application;

public enum SystemPowerModes
{
    Resume,
    Suspend,
    EnteredStandby
}
