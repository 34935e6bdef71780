using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

public interface IThreatProtectionStrategy
{
    abstract Task<bool> Execute(ExecuteAction value, ThreatProtectionFeatureTrigger callerOrigin);
}
