/*
 * Publishes PrineVan feature run states as string values to a state registry under fixed keys.
 * Scanner setters write "Running" or "Stopped" directly. Web protection setters first map each
 * ManglerCategory to a key and skip categories that have none; the no-argument overload applies
 * one value to every enum member. SetDefault writes "Undefined" to the three PrineVan protection
 * keys and "Stopped" to all the other keys. Only the per-category web protection setter catches
 * and logs registry exceptions; the other setters let them propagate.
 */
using System;
using System.Collections.Concurrent;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtection.Contracts.WebProtection;

namespace ThreatProtectionService.PrineVan;

/// <summary>
/// Sets PrineVan feature statuses to state registry.
/// </summary>
public sealed class PrineVanFeatureStateRegistry : IPrineVanFeatureStateRegistry
{
    private readonly ILogger<PrineVanFeatureStateRegistry> _logger;
    private readonly IStateRegistry _stateRegistry;

    public PrineVanFeatureStateRegistry(ILogger<PrineVanFeatureStateRegistry> logger, IStateRegistry stateRegistry)
    {
        _logger = logger;
        _stateRegistry = stateRegistry;
    }

    /// <summary>
    /// Resets every key this class writes to a baseline. The three protection-area keys get
    /// "Undefined" rather than a run state.
    /// </summary>
    public void SetDefault()
    {
        _stateRegistry.Set("tp.FileProtection.PrineVan", "Undefined");
        _stateRegistry.Set("tp.WebProtection.PrineVan", "Undefined");
        _stateRegistry.Set("tp.SystemProtection.PrineVan", "Undefined");

        // Marks every mapped web protection key as Stopped.
        SetWebProtection(false);
        SetVulnerabilityScanner(false);
        SetMalwareScanner(false);
        SetCloudBasedThreatScanner(false);
    }

    /// <summary>
    /// Sets Threat Protection vulnerability scanner status to the state registry.
    /// </summary>
    public void SetVulnerabilityScanner(bool enabled)
    {
        _stateRegistry.Set("tp.state.VulnerabilityScanner", GetTpFeatureRunStateValue(enabled));
    }

    /// <summary>
    /// Sets malware scanner status to the state registry.
    /// </summary>
    public void SetMalwareScanner(bool enabled)
    {
        _stateRegistry.Set("tp.state.MalwareScanner", GetTpFeatureRunStateValue(enabled));
    }

    public void SetCloudBasedThreatScanner(bool enabled)
    {
        _stateRegistry.Set("tp.state.CloudBasedThreatScanner", GetTpFeatureRunStateValue(enabled));
    }

    public void SetWebProtection(bool enabled)
    {
        // Every enum value is visited. Unmapped values are skipped by the per-category overload,
        // and a failure on one category is logged while the loop continues with the next.
        foreach (ManglerCategory category in Enum.GetValues(typeof(ManglerCategory)))
        {
            SetWebProtection(category, enabled);
        }
    }

    public void SetWebProtection(ManglerCategory category, bool enabled)
    {
        // Unlike the scanner setters, registry failures here are logged and not rethrown.
        try
        {
            var key = MapManglerCategoryToStateRegistryKey(category);
            // A null key means the category has no registry entry, so nothing is written.
            if (key == null)
            {
                return;
            }

            _stateRegistry.Set(key, GetTpFeatureRunStateValue(enabled));
        }
        catch (Exception ex)
        {
            _logger.LogErrorReport(ex, "Failed to set PrineVan feature state to state registry");
        }
    }

    /// <summary>
    /// Ten categories have keys. Any other value yields null.
    /// </summary>
    private static string? MapManglerCategoryToStateRegistryKey(ManglerCategory category)
    {
        return category switch
        {
            ManglerCategory.MALICIOUS_URL_CHECKER => "tp.state.MaliciousWebsiteBlocker",
            ManglerCategory.LOOKALIKE_URL_CHECKER => "tp.state.ScamAndFraudAlert",
            ManglerCategory.SEARCH_RESULT_VERIFICATION => "tp.state.SearchResultsSafetyIndicator",
            ManglerCategory.ADS_AND_POPUP_BLOCKER => "tp.state.AdBlocker",
            ManglerCategory.TRACKER_BLOCKER => "tp.state.TrackerBlocker",
            ManglerCategory.URL_PARAM_CLEANER => "tp.state.UrlCleaner",
            ManglerCategory.COOKIE_BANNER_HIDER => "tp.state.CookieBannerHider",
            ManglerCategory.CRYPTOWALLET_ADDRESS_MISMATCH_CHECKER => "tp.state.CryptoWalletAddressChecker",
            ManglerCategory.SESSION_HIJACKER => "tp.state.SessionHijack",
            ManglerCategory.EMAIL_TRACKER_BLOCKER => "tp.state.EmailProtection",
            _ => null
        };
    }

    /// <summary>
    /// Example: true gives "Running" and false gives "Stopped".
    /// </summary>
    private static string GetTpFeatureRunStateValue(bool enabled)
    {
        return enabled ? "Running" : "Stopped";
    }
}
