using System.Threading.Tasks;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IThreatProtectionSubscriptionHelper
{
    Task<bool> IsTPOnlySubscription();
}
