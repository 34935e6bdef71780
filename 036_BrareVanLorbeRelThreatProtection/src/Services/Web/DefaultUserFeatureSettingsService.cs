/*
 * After startup, turns on the global threat protection flag once for installs whose last recorded
 * version is missing, unparseable or older than 8.3, and only when some individual threat
 * protection feature is already toggled. OnAfterStartup runs ApplyDefaults at once if the settings
 * store reports ready; otherwise it hands ApplyDefaults to the readiness object to run later.
 * ApplyDefaults reads the last-run version from the options monitor and asks
 * TpGlobalSettingMigrationApplicable whether to migrate. MigrateThreatProtectionFeatureEnabled
 * then makes the change.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;

internal class DefaultUserFeatureSettingsService : IAfterStartup
{
    /// <summary>
    /// Threshold for the migration. Version(8, 3) has no build part, so a stored "8.3.0" compares
    /// greater and is skipped, while "8.2.9" compares less and migrates.
    /// </summary>
    private static readonly Version _tpGlobalStateMigrationVersion = new Version(8, 3);

    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly ITpSettingsStoreReadiness _storeReadiness;
    private readonly IThreatProtectionSettingsStore _settingsStore;
    private readonly IWebProtectionSettingsStore _webProtectionSettings;
    private IThreatProtectionUserSettingsHelper _settingsHelper;
    private IThreatProtectionUserSettingsManager _settingsManager;
    private ILogger<DefaultUserFeatureSettingsService> _logger;

    public DefaultUserFeatureSettingsService(
        IOptionsMonitor<ThreatProtectionSettings> settings,
        ITpSettingsStoreReadiness storeReadiness,
        IThreatProtectionSettingsStore settingsStore,
        IWebProtectionSettingsStore webProtectionSettings,
        IThreatProtectionUserSettingsHelper settingsHelper,
        IThreatProtectionUserSettingsManager settingsManager,
        ILogger<DefaultUserFeatureSettingsService> logger)
    {
        _storeReadiness = storeReadiness;
        _settingsHelper = settingsHelper;
        _settingsManager = settingsManager;
        _logger = logger;
        _settings = settings;
        _settingsStore = settingsStore;
        _webProtectionSettings = webProtectionSettings;
    }

    public Task OnAfterStartup()
    {
        // When the store is ready, the caller awaits the migration itself. Otherwise the callback
        // is registered under this class name and startup continues with a completed task.
        if (_storeReadiness.IsReady)
        {
            return ApplyDefaults();
        }

        _storeReadiness.WhenReady(nameof(DefaultUserFeatureSettingsService), ApplyDefaults);
        return Task.CompletedTask;
    }

    private async Task ApplyDefaults()
    {
        // A null version becomes an empty string, which Version.TryParse rejects, so a missing
        // value counts as pre-migration.
        var lastRunVersion = _settings.CurrentValue.LastRunThreatProtectionVersion ?? string.Empty;

        if (TpGlobalSettingMigrationApplicable(lastRunVersion))
        {
            await MigrateThreatProtectionFeatureEnabled(lastRunVersion);
        }
        else
        {
            _logger.LogDebug(
                "ThreatProtectionFeatureEnabled left unchanged (LastRunThreatProtectionVersion={LastRunVersion})",
                lastRunVersion);
        }
    }

    private async Task MigrateThreatProtectionFeatureEnabled(string lastRunVersion)
    {
        // The flag is only ever set to true here. With no feature toggled it is left as it was,
        // not cleared.
        if (_settingsHelper.IsAnyThreatProtectionFeatureToggled())
        {
            await _settingsManager.SetThreatProtectionFeatureEnabled(true);
            _logger.LogInformation(
                "ThreatProtectionFeatureEnabled enabled (LastRunThreatProtectionVersion={LastRunVersion})",
                lastRunVersion);
        }
        else
        {
            _logger.LogInformation(
                "ThreatProtectionFeatureEnabled left unchanged, no TP features enabled (LastRunThreatProtectionVersion={LastRunVersion})",
                lastRunVersion);
        }
    }

    private static bool TpGlobalSettingMigrationApplicable(string lastRunVersion)
    {
        if (!Version.TryParse(lastRunVersion, out var parsedVersion))
        {
            return true;
        }

        return parsedVersion < _tpGlobalStateMigrationVersion;
    }
}
