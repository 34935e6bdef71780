/*
 * Maps an AssetType to its monitored and verification-pending counts taken from a
 * DarkWebMonitorSummary, and to the automation IDs of the verified and pending text elements.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.DarkWebMonitor.ViewModels.FeatureMonitoringAssets;
using BrareVan.LorbeRel.DarkWebMonitor.Enums;

namespace BrareVan.LorbeRel.DarkWebMonitor.Extensions;

internal static class AssetTypeExtensions
{
	public static AssetCounts ToAssetCounts(this AssetType assetType, DarkWebMonitorSummary summary)
	{
		// Only email and phone carry a pending count; credit cards and national IDs pass null for
		// it, and any other asset type yields AssetCounts.Empty.
		return assetType switch
		{
			AssetType.Email => new AssetCounts(summary.MonitoredEmails, summary.VerificationPendingEmails),
			AssetType.Phone => new AssetCounts(summary.MonitoredPhones, summary.VerificationPendingPhones),
			AssetType.CreditCard => new AssetCounts(summary.MonitoredCreditCards, null),
			AssetType.NationalId => new AssetCounts(summary.MonitoredNationalIds, null),
			_ => AssetCounts.Empty,
		};
	}

	/// <summary>
	/// Any value not listed, Email included, falls back to the email ID, so every asset type gets a
	/// non-null string.
	/// </summary>
	public static string ToVerifiedTextAutomationId(this AssetType assetType)
		=> assetType switch
		{
			AssetType.Phone => "DarkWebMonitorVerifiedPhonesText",
			AssetType.CreditCard => "DarkWebMonitorVerifiedCreditCardsText",
			AssetType.NationalId => "DarkWebMonitorVerifiedNationalIdsText",
			_ => "DarkWebMonitorVerifiedEmailsText"
		};

	public static string ToPendingTextAutomationId(this AssetType assetType)
		=> assetType switch
		{
			AssetType.Phone => "DarkWebMonitorPendingPhonesText",
			AssetType.CreditCard => "DarkWebMonitorPendingCreditCardsText",
			AssetType.NationalId => "DarkWebMonitorPendingNationalIdsText",
			_ => "DarkWebMonitorPendingEmailsText"
		};
}
