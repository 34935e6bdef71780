/*
 * Turns on Threat Protection features at the end of the old onboarding flow and signals failure
 * through an in-process event. Enable asks the Firefox demander whether Firefox must be closed,
 * starts the feature actions through the shared state machine as user-driven onboarding changes,
 * and waits for all of them. It publishes ThreatProtectionSavingFailed when nothing started, when
 * Firefox blocked the browser features, or when anything threw. OldOnboardingAnalyticsHandler
 * listens for that event.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.OldOnboarding;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdAndTrackerBlocker;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AdvancedBrowsingProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AntiMalware;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.OldOnboarding;

internal class OldOnboardingFeatureEnabler
{
    private readonly IThreatProtectionFirefoxDemander _demander;
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionStateMachine _stateMachine;

    public OldOnboardingFeatureEnabler(
        IEventFacade eventFacade,
        IThreatProtectionFirefoxDemander demander,
        IThreatProtectionStateMachine stateMachine,
        ILogger<OldOnboardingFeatureEnabler> log)
    {
        _log = log;
        _eventFacade = eventFacade;
        _demander = demander;
        _stateMachine = stateMachine;
    }

    public async Task Enable()
    {
        try
        {
            // When Firefox must be closed, the two browser-based features are skipped and only
            // antimalware is started.
            var isFirefoxOpened = _demander.QueryDemandApplies() == DemandType.CloseFirefox;
            var tpEnableTasks = new List<Task<bool>>(1)
            {
                _stateMachine.ExecuteStateChange(new AntiMalwareAction(), ExecuteAction.Start, isUserInteraction: true, ThreatProtectionFeatureTrigger.Onboarding)
            };

            if (!isFirefoxOpened)
            {
                tpEnableTasks.Add(_stateMachine.ExecuteStateChange(new AdvancedBrowsingProtectionAction(),
                    ExecuteAction.Start,
                    isUserInteraction: true,
                    ThreatProtectionFeatureTrigger.Onboarding));
                tpEnableTasks.Add(_stateMachine.ExecuteStateChange(new AdAndTrackerBlockerAction(),
                    ExecuteAction.Start,
                    isUserInteraction: true,
                    ThreatProtectionFeatureTrigger.Onboarding));
            }

            // Each task yields whether its start succeeded; if any task faults, the await rethrows
            // and the catch block reports failure.
            var tasks = await Task.WhenAll(tpEnableTasks).ConfigureAwait(false);
            // Example: with Firefox open and antimalware started (results [true]), failure is
            // still published because the browser features were not enabled. With Firefox closed
            // and results [false, true, false], nothing is published.
            if (!tasks.Any(result => result) || isFirefoxOpened)
            {
                await _eventFacade.PublishAsync(new ThreatProtectionSavingFailed()).ConfigureAwait(false);
            }
        }
        catch (Exception e)
        {
            _log.LogErrorForReport(e, "Failed to start Threat Protection from onboarding");
            await _eventFacade.PublishAsync(new ThreatProtectionSavingFailed()).ConfigureAwait(false);
        }
    }
}
