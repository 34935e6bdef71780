/*
 * Maps each DemandType to whether it needs the large dialog; the four listed demands return true
 * and every other value returns false.
 */
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;

public static class DemandTypeExtensions
{
    public static bool ShouldShowLargeDialog(this DemandType demand)
    {
        return demand switch
        {
            DemandType.DisableOnIkev2ConnectionFailConfirmActivation => true,
            DemandType.DisablePromoteContinue => true,
            DemandType.PauseTimerRanOut => true,
            DemandType.StatusConsentedReinitiate => true,
            _ => false,
        };
    }
}
