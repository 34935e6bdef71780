/*
 * Builds Pro asset text: verified text is formatted for any count of 0 or more, so zero shows as a
 * number, and only negative counts give an empty string.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Enums;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;

#nullable enable

internal class ProAssetTextProvider : AssetTextProviderBase
{
    public override string GetVerifiedText(int count)
    {
        return count < 0
            ? string.Empty
            : DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementVerifiedAssetStatusText.GetEnumFormattedValue(count);
    }

    public override string? GetTitle(AssetType assetType)
    {
        // Emails, phones, credit cards and national ids each map to their own title key; any other
        // asset type gets null.
        return assetType switch
        {
            AssetType.Email => DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementEmailsTitle.GetEnumValue(),
            AssetType.Phone => DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementPhonesTitle.GetEnumValue(),
            AssetType.CreditCard => DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementCreditCardsTitle.GetEnumValue(),
            AssetType.NationalId => DarkWebMonitorTranslationKeys.DarkWebMonitorAssetManagementNationalIdsTitle.GetEnumValue(),
            _ => null
        };
    }
}
