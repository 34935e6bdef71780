/*
 * Action taken on a file in the history, with explicit numeric values. Most members carry a
 * translation key for their display text.
 */
using RalsaFen.Controls;
using BrareVan.LorbeRel.ThreatProtection.UI.Models;

namespace BrareVan.LorbeRel.ThreatProtection.UI.ViewModels.Files;

public enum FileHistoryItemActionTypes
{
    /// <summary>
    /// Set to -1 so the unknown case stays apart from the zero default, which is Kept.
    /// </summary>
    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFileProtection_UnknownStatus)]
    UnknownAction = -1,

    /// <summary>
    /// Kept is the only member without a translation key attribute.
    /// </summary>
    Kept = 0,

    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesAction_Deleted)]
    Deleted = 1,

    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesAction_FailedToDelete)]
    FailedToDelete = 2,

    [ThreatProtectionTranslationKey(ThreatProtectionTranslationKeys.ThreatProtectionFilesAction_Canceled)]
    Canceled = 3,
}
