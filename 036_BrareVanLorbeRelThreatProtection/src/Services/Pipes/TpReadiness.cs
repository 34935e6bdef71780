using BrareVan.LorbeRel.Infrastructure.States;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

internal sealed class TpReadiness(IStateRegistry registry) : ITpReadiness
{
    public bool IsReady(ReadinessCondition condition) => condition.IsMet(registry);
}
