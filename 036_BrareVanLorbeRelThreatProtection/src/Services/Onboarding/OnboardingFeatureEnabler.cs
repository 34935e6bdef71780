/*
 * Turns on a chosen subset of Threat Protection features during onboarding and reports failure as
 * an in-process event. Each selected feature is started through the shared state machine as a
 * user-driven onboarding change, and all starts run together and are awaited.
 * ThreatProtectionSavingFailed from the onboarding messages is published when nothing started,
 * when Firefox must be closed for a requested browser feature, or when an exception escapes.
 * OnboardingNotificationHandler reacts to that event with an in-app notification.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Messages.Onboarding;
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

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Onboarding;

public class OnboardingFeatureEnabler
{
    private readonly IThreatProtectionFirefoxDemander _demander;
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionStateMachine _stateMachine;

    public OnboardingFeatureEnabler(
        IEventFacade eventFacade,
        IThreatProtectionFirefoxDemander demander,
        IThreatProtectionStateMachine stateMachine,
        ILogger<OnboardingFeatureEnabler> log)
    {
        _log = log;
        _eventFacade = eventFacade;
        _demander = demander;
        _stateMachine = stateMachine;
    }

    public async Task Enable()
    {
        // The parameterless overload requests all three features.
        await Enable(true, true, true);
    }

    public async Task Enable(bool antimalware, bool browsingProtection, bool adAndTrackerBlocker)
    {
        try
        {
            // Because | binds tighter than &&, this reads as (browsingProtection or
            // adAndTrackerBlocker) and a Firefox demand. With both flags false the demander is
            // never queried, and Firefox never blocks antimalware.
            var isCloseFirefoxRequired = browsingProtection | adAndTrackerBlocker &&
                                         _demander.QueryDemandApplies() == DemandType.CloseFirefox;

            var tpEnableTasks = new List<Task<bool>>();

            if (antimalware)
            {
                tpEnableTasks.Add(_stateMachine.ExecuteStateChange(
                    new AntiMalwareAction(),
                    ExecuteAction.Start,
                    isUserInteraction: true,
                    ThreatProtectionFeatureTrigger.Onboarding));
            }

            // Browser features are started only when Firefox need not be closed; otherwise they
            // are skipped rather than attempted.
            if (!isCloseFirefoxRequired)
            {
                if (browsingProtection)
                {
                    tpEnableTasks.Add(_stateMachine.ExecuteStateChange(
                        new AdvancedBrowsingProtectionAction(),
                        ExecuteAction.Start,
                        isUserInteraction: true,
                        ThreatProtectionFeatureTrigger.Onboarding));
                }
                if (adAndTrackerBlocker)
                {
                    tpEnableTasks.Add(_stateMachine.ExecuteStateChange(
                        new AdAndTrackerBlockerAction(),
                        ExecuteAction.Start,
                        isUserInteraction: true,
                        ThreatProtectionFeatureTrigger.Onboarding));
                }
            }

            // A faulted start makes this await throw, and the catch turns that into the same
            // failure event.
            var tasks = await Task.WhenAll(tpEnableTasks).ConfigureAwait(false);

            // An empty task list, e.g. Enable(false, false, false), gives no true result and is
            // reported as failure. A Firefox demand reports failure even if antimalware started.
            if (!tasks.Any(result => result) || isCloseFirefoxRequired)
            {
                await _eventFacade.PublishAsync(new ThreatProtectionSavingFailed()).ConfigureAwait(false);
            }
        }
        catch (Exception e)
        {
            _log.LogError(e, "Failed to start Threat Protection from onboarding");
            await _eventFacade.PublishAsync(new ThreatProtectionSavingFailed()).ConfigureAwait(false);
        }
    }
}
