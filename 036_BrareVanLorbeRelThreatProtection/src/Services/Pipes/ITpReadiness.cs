namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

public interface ITpReadiness
{
    bool IsReady(ReadinessCondition condition);
}
