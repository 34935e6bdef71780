/*
 * Lists journey event names as string constants, most set with nameof so that each value equals
 * its own identifier.
 */
namespace BrareVan.LorbeRel.Monitor.Common;

internal static class UserJourney
{
    /// <summary>
    /// With nameof, renaming a constant also renames the recorded event; for example,
    /// MonitorAddEmailsButtonClicked yields exactly that string.
    /// </summary>
    public const string MonitorAddEmailsButtonClicked = nameof(MonitorAddEmailsButtonClicked);
    public const string DarkWebMonitorTabClicked = nameof(DarkWebMonitorTabClicked);
    public const string InstallUpdateClicked = nameof(InstallUpdateClicked);
    public const string EnableDarkWebMonitorClicked = nameof(EnableDarkWebMonitorClicked);
    public const string MonitorSettingsButtonClicked = nameof(MonitorSettingsButtonClicked);
    public const string MonitorUpgradeButtonClicked = nameof(MonitorUpgradeButtonClicked);
    public const string MonitorReviewAndResolveButtonClicked = nameof(MonitorReviewAndResolveButtonClicked);
    public const string SelectPlanClicked = nameof(SelectPlanClicked);
    // Transaction Monitoring
    public const string TransactionMonitoringAddBankAccountClicked = nameof(TransactionMonitoringAddBankAccountClicked);
    public const string TransactionMonitoringCardClicked = nameof(TransactionMonitoringCardClicked);
    public const string TransactionMonitoringCardLockedClicked = nameof(TransactionMonitoringCardLockedClicked);
    /// <summary>
    /// These four use literal strings with a Dwm prefix, so their values differ from their names
    /// and stay the same if a constant is renamed.
    /// </summary>
    public const string AssetsAddClicked = "DwmAssetsAddClicked";
    public const string AssetsAddLockedClicked = "DwmAssetsAddLockedClicked";
    public const string AssetCardClicked = "DwmAssetCardClicked";
    public const string AssetCardLockedClicked = "DwmAssetCardLockedClicked";
}
