using System.Threading.Tasks;
using ThreatProtection.Contracts.WebProtection;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

public interface IWebProtectionManager
{
    Task<bool> IsStarted();

    Task<bool> SetCategoryEnabled(ManglerCategory category, bool enabled);

    Task SetFeatureConfig();
}
