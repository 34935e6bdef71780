namespace LorbeRel.ServiceProxy.SelfHealing;

public interface ISelfHealingGrpc
{
    Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder);
}
