/*
 * Turns on the Threat Protection features chosen during onboarding; the parameterless overload
 * enables all three. If browsing protection or ad-and-tracker blocking is requested while the
 * Firefox demander reports CloseFirefox, both of those stay off, but anti-malware and the overall
 * feature are still enabled and ThreatProtectionSavingFailed is published. Any exception is logged
 * and publishes the same event instead of propagating.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.InAppNotifications;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.ThreatProtection.UI.Models.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.LeapOnboarding;

public class OnboardingFeatureEnabler
{
    private readonly ILogger _log;
    private readonly IEventFacade _eventFacade;
    private readonly IThreatProtectionFirefoxDemander _demander;
    private readonly IThreatProtectionUserSettingsManager _tpUserSettingsManager;

    public OnboardingFeatureEnabler(
        IEventFacade eventFacade,
        IThreatProtectionFirefoxDemander demander,
        IThreatProtectionUserSettingsManager tpUserSettingsManager,
        ILogger<OnboardingFeatureEnabler> log)
    {
        _log = log;
        _eventFacade = eventFacade;
        _demander = demander;
        _tpUserSettingsManager = tpUserSettingsManager;
    }

    public async Task Enable()
    {
        await Enable(true, true, true);
    }

    public async Task Enable(bool antimalware, bool browsingProtection, bool adAndTrackerBlocker)
    {
        try
        {
            // The demander is queried only when a browser-affecting feature is requested, because
            // && skips the call otherwise.
            var isCloseFirefoxRequired = (browsingProtection || adAndTrackerBlocker) &&
                _demander.QueryDemandApplies() == DemandType.CloseFirefox;

            if (antimalware)
            {
                _tpUserSettingsManager.SetAntiMalwareEnabled(true);
            }

            // Both browser-affecting features are skipped together when Firefox must be closed
            // first.
            if (!isCloseFirefoxRequired)
            {
                if (browsingProtection)
                {
                    await _tpUserSettingsManager.SetAdvancedBrowsingProtectionEnabled(true)
                        .ConfigureAwait(false);
                }

                if (adAndTrackerBlocker)
                {
                    await _tpUserSettingsManager.SetAdAndTrackerBlockerEnabled(true).ConfigureAwait(false);
                }
            }

            // Example: Enable(false, true, false) with a CloseFirefox demand sets no sub-feature
            // but still enables the overall feature, then publishes the failure event.
            if (antimalware || browsingProtection || adAndTrackerBlocker)
            {
                await _tpUserSettingsManager.SetThreatProtectionFeatureEnabled(true).ConfigureAwait(false);
            }

            if (isCloseFirefoxRequired)
            {
                await _eventFacade.PublishAsync(new ThreatProtectionSavingFailed()).ConfigureAwait(false);
            }
        }
        catch (Exception ex)
        {
            // The exception is not rethrown, so callers get a completed task; only the log and the
            // event record the failure.
            _log.LogError(ex, "Failed to start Threat Protection from onboarding");
            await _eventFacade.PublishAsync(new ThreatProtectionSavingFailed()).ConfigureAwait(false);
        }
    }
}
