/*
 * A Meshnet start demander for the case where several OS users are active. QueryDemandApplies
 * returns DisableWindowsMultiUsersCheck only when three checks pass in order: the shared feature
 * flag is true, the stored multi-user turn-off toggle is on, and the settings manager reports
 * multiple OS users active. Otherwise it returns None. Agreeing re-runs the query and, if the
 * demand still applies, turns that setting off. Disagreeing disables Meshnet.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Meshnet.App.Models.Demander;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Settings;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using LorbeRel.Core.Models.Settings;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Demander;

internal class MeshnetMultiWindowsUsersDemander : IMeshnetStartDemander
{
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IMeshnetService _service;
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IMeshnetSettingsManager _settingsManager;
    private readonly ILogger<MeshnetMultiWindowsUsersDemander> _logger;

    public MeshnetMultiWindowsUsersDemander(IMeshnetUserConfigStore meshnetUserConfig, IMeshnetService service,
        IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig, IMeshnetSettingsManager settingsManager, ILogger<MeshnetMultiWindowsUsersDemander> logger)
    {
        _meshnetUserConfig = meshnetUserConfig;
        _service = service;
        _sharedFeatureConfig = sharedFeatureConfig;
        _settingsManager = settingsManager;
        _logger = logger;
    }

    public int Priority => 3;

    public async Task<MeshnetDemandType> QueryDemandApplies()
    {
        // Any value other than true turns the demand off. The user config and the settings manager
        // are not consulted in that case.
        if (_sharedFeatureConfig.CurrentValue.MeshnetMultiUserPreventionEnabled is not true)
        {
            _logger.LogInformation("Meshnet multi windows users feature is disabled");
            return MeshnetDemandType.None;
        }

        bool toggleOn = await _meshnetUserConfig.GetMultiUserTurnOffEnabled();
        if (toggleOn is not true)
        {
            _logger.LogInformation("Meshnet multi windows users setting is turned off");
            return MeshnetDemandType.None;
        }

        // This is the last check. A popup is signalled only when the feature flag and the stored
        // toggle have both already passed.
        bool shouldPopup = await _settingsManager.IsMultiOsUsersActive();
        if (shouldPopup)
        {
            _logger.LogInformation("Meshnet multi windows triggering popup");
        }
        return shouldPopup ? MeshnetDemandType.DisableWindowsMultiUsersCheck : MeshnetDemandType.None;
    }

    public async Task<MeshnetDemandType> AgreeWithDemand()
    {
        // The query runs again here, so the setting is changed only if the demand still holds when
        // the user agrees. If it no longer holds, nothing is written.
        var result = await QueryDemandApplies();
        if (result == MeshnetDemandType.DisableWindowsMultiUsersCheck)
        {
            await _settingsManager.SetMeshnetWindowsMultiUserTurnOffEnabled(false);
        }

        // Returns None whether or not the setting was changed.
        return MeshnetDemandType.None;
    }

    public Task DisagreeWithDemand()
    {
        // Disables Meshnet with a reason string and returns an already-completed task.
        _service.DisableMesh("User chose to not allow turn on meshnet with multi windows users");
        return Task.CompletedTask;
    }
}
