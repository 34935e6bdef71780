namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

public partial class NotFoundStrategy : IThreatProtectionStrategy
{
}
