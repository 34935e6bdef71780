using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;

public interface IThreatProtectionPauseHelper
{
    ThreatProtectionPauseButtonEntry[] GeneratePauseOptions();
}
