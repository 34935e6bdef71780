/*
 * Supplies the fixed list of pause choices for Threat Protection, each pairing a translation key
 * with a duration.
 */
using BrareVan.LorbeRel.ThreatProtection.UI.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Cards;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Pause;

internal class ThreatProtectionPauseHelper : IThreatProtectionPauseHelper
{
    public ThreatProtectionPauseButtonEntry[] GeneratePauseOptions()
    {
        // Durations are in minutes (5, 30, 120); the final zero-minute entry carries the turn-off
        // label instead of a pause duration.
        return [
            new(ThreatProtectionTranslationKeys.PauseFor5MinutesFull, 5),
            new(ThreatProtectionTranslationKeys.PauseFor30MinutesFull, 30),
            new(ThreatProtectionTranslationKeys.PauseFor2HoursFull, 120),
            new(ThreatProtectionTranslationKeys.ThreatProtectionFeatureTurnOffButtonText, 0),
        ];
    }
}
