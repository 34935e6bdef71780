/*
 * Answers questions about which threat protection features the user has turned on. Every call
 * reads the latest ThreatProtectionSettings from the options monitor, so settings changes show up
 * without rebuilding this object. It also serves the IsWebProtectionEnabled query over the pub/sub
 * pipe; that handler is registered on construction and removed in Dispose.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.WebProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.Communication.Pipes.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal class ThreatProtectionUserSettingsHelper : IThreatProtectionUserSettingsHelper, IDisposable
{
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly IQueryTarget _queries;

    public ThreatProtectionUserSettingsHelper(IOptionsMonitor<ThreatProtectionSettings> settings, IQueryTarget queries)
    {
        _settings = settings;
        _queries = queries;
        // Registers the bool-returning handler for IsWebProtectionEnabled queries; Dispose removes
        // it by the same type pair.
        _queries.Add<IsWebProtectionEnabled, bool>(SettingsIsWebProtectionEnabledAction);
    }

    /// <summary>
    /// Ignores the query payload and the token and returns an already completed task, because the
    /// answer is only a settings read.
    /// </summary>
    private Task<bool> SettingsIsWebProtectionEnabledAction(IsWebProtectionEnabled arg, CancellationToken ct)
    {
        return Task.FromResult(IsWebProtectionEnabled());
    }

    /// <summary>
    /// Reads only the master switch, not any of the category flags.
    /// </summary>
    public bool IsThreatProtectionEnabled() => _settings.CurrentValue.ThreatProtectionFeatureEnabled;

    /// <summary>
    /// True if any of the nine web categories or either of the two anti-malware flags is on,
    /// whatever the master switch says; when every flag is false, the result is false.
    /// </summary>
    public bool IsAnyThreatProtectionFeatureToggled()
    {
        var settings = _settings.CurrentValue;
        return settings.WebProtection.AdsCategoryEnabled ||
               settings.WebProtection.TrackerCategoryEnabled ||
               settings.WebProtection.CookieBannerHiderCategoryEnabled ||
               settings.WebProtection.TrackingUrlsCategoryEnabled ||
               settings.WebProtection.MalwareCategoryEnabled ||
               settings.WebProtection.ScamDetectionCategoryEnabled ||
               settings.WebProtection.PreemptiveScanCategoryEnabled ||
               settings.WebProtection.CryptoWalletAddressCheckerCategoryEnabled ||
               settings.WebProtection.SessionHijackCategoryEnabled ||
               settings.AntiMalware.FileProtectionEnabled ||
               settings.AntiMalware.VulnerabilityDetectionEnabled;
    }

    /// <summary>
    /// Checks the same nine web categories as IsAnyThreatProtectionFeatureToggled but leaves out
    /// the anti-malware flags, so file protection alone gives false here.
    /// </summary>
    public bool IsWebProtectionEnabled()
    {
        var settings = _settings.CurrentValue;
        return settings.WebProtection.AdsCategoryEnabled ||
               settings.WebProtection.TrackerCategoryEnabled ||
               settings.WebProtection.CookieBannerHiderCategoryEnabled ||
               settings.WebProtection.TrackingUrlsCategoryEnabled ||
               settings.WebProtection.MalwareCategoryEnabled ||
               settings.WebProtection.ScamDetectionCategoryEnabled ||
               settings.WebProtection.PreemptiveScanCategoryEnabled ||
               settings.WebProtection.CryptoWalletAddressCheckerCategoryEnabled ||
               settings.WebProtection.SessionHijackCategoryEnabled;
    }

    public void Dispose()
    {
        _queries.Remove<IsWebProtectionEnabled, bool>();
    }
}
