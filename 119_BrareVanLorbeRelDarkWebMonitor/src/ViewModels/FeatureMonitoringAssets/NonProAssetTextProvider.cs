/*
 * Builds non-Pro asset text: a verified count below 1 gives an empty string, any higher count
 * gives the formatted verified text, and every title is null.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.UI.Localization.Extensions;

#nullable enable

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;

internal class NonProAssetTextProvider : AssetTextProviderBase
{
    public override string GetVerifiedText(int count)
    {
        return count < 1
            ? string.Empty
            : DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementVerifiedAssetStatusText.GetEnumFormattedValue(count);
    }

    public override string? GetTitle(AssetType assetType) => null;
}
