/*
 * Declares per-asset-type titles and automation ids, plus text built from verified and pending
 * counts and an action-needed flag.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;

namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

internal interface IAssetTextProvider
{
    string GetVerifiedText(int count);

    string GetTitle(AssetType assetType);

    /// <summary>
    /// The count is nullable here, unlike GetVerifiedText, so callers may pass no pending count.
    /// </summary>
    string GetPendingText(int? count);

    string GetActionNeededAltText(bool isUserActionNeeded);

    string GetPendingTextAutomationId(AssetType assetType);

    string GetVerifiedTextAutomationId(AssetType assetType);
}
