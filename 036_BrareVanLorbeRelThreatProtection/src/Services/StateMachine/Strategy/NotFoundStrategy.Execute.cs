using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

/// <summary>
/// Used when no strategy handles an action: nothing changes, so the change did not succeed.
/// </summary>
public partial class NotFoundStrategy
{
    public Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin) => Task.FromResult(false);
}
