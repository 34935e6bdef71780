/*
 * Shares the pending text, the action-needed alt text and the automation-id lookups between the
 * Pro and non-Pro providers, and leaves verified text and titles to each subclass.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.UI.Localization.Extensions;

#nullable enable

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;

internal abstract class AssetTextProviderBase : IAssetTextProvider
{
    public abstract string GetVerifiedText(int count);

    public abstract string GetTitle(AssetType assetType);

    public string GetPendingText(int? count)
    {
        // Example: 2 gives the formatted pending text with 2, 0 or a negative value gives an empty
        // string, and null gives null.
        return count switch
        {
            >= 1 => DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementPendingAssetStatusText.GetEnumFormattedValue(count.Value),
            { } => string.Empty,
            _ => null,
        };
    }

    public string GetActionNeededAltText(bool isUserActionNeeded)
    {
        return isUserActionNeeded
            ? DarkWebMonitorTranslationKeys.DarkWebMonitorEmailActionNeededAltText.GetEnumValue()
            : string.Empty;
    }

    public string GetPendingTextAutomationId(AssetType assetType) => assetType.ToPendingTextAutomationId();

    public string GetVerifiedTextAutomationId(AssetType assetType) => assetType.ToVerifiedTextAutomationId();
}
