namespace LorbeRel.Core.Models.Settings;

public class KillSwitchFeatureConfig
{
    public bool IsPersistentKillSwitchAvailable { get; set; }
}
