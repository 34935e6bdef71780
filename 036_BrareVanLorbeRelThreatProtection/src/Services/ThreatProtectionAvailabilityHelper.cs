/*
 * Decides whether threat protection may start and tells the rest of the UI when availability
 * changes. UpdateAvailability runs the availability check again and stops the feature through the
 * state machine when it is unavailable. It publishes a change event on its first run and whenever
 * the result differs from the cached one.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionAvailabilityHelper : IThreatProtectionAvailabilityHelper
{
    private readonly IThreatProtectionUserSettingsManager _userSettingsManager;
    private readonly IThreatProtectionAvailabilityCheck _availabilityChecker;
    private readonly IThreatProtectionStateMachine _stateMachine;
    private readonly IEventFacade _eventFacade;
    /// <summary>
    /// Holds the last published result. It is null until the first UpdateAvailability call, so that
    /// call always publishes.
    /// </summary>
    private bool? _threatProtectionAvailableCache;

    public ThreatProtectionAvailabilityHelper(
        IThreatProtectionUserSettingsManager userSettingsManager,
        IThreatProtectionAvailabilityCheck availabilityChecker,
        IThreatProtectionStateMachine stateMachine,
        IEventFacade eventFacade)
    {
        _userSettingsManager = userSettingsManager;
        _availabilityChecker = availabilityChecker;
        _stateMachine = stateMachine;
        _eventFacade = eventFacade;
    }

    /// <summary>
    /// The cheap local checks run first, and the async availability check runs only when the user
    /// is logged in and has the feature setting on.
    /// </summary>
    public async Task<bool> CanStart(bool isLoggedIn, CancellationToken ct = default) =>
        isLoggedIn
        && _userSettingsManager.ThreatProtectionFeatureEnabled
        && await _availabilityChecker.IsAvailable(ct);

    public async Task UpdateAvailability()
    {
        var isAvailable = await _availabilityChecker.IsAvailable();

        // A stop is requested on every call that finds the feature unavailable, not only on a
        // change. The LicenseExpired trigger is used even when the cause was the feature being
        // disabled or deprecated.
        if (!isAvailable)
        {
            await _stateMachine.ExecuteStateChange(
                new ThreatProtectionFeatureAction(),
                ExecuteAction.Stop,
                ThreatProtectionFeatureTrigger.LicenseExpired);
        }

        // The event is published after any stop has been awaited, and it does not wait for
        // handlers.
        if (_threatProtectionAvailableCache is null || _threatProtectionAvailableCache != isAvailable)
        {
            _threatProtectionAvailableCache = isAvailable;
            _eventFacade.PublishAndForget(new ThreatProtectionAvailabilityChanged());
        }
    }
}
