/*
 * Reports the TpPro family feature state whenever any of the thirteen watched state registry keys
 * changes. Subscriptions are added before startup and removed before shutdown. Every change
 * funnels into ReportChange, which re-evaluates the state through IsOn and drops unknown or
 * repeated values.
 */
using BrareVan.LorbeRel.Family.Events;
using BrareVan.LorbeRel.Infrastructure.States;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.Family.Features;

internal sealed partial class FamilyTpProStateReporter : FamilyFeatureStateReporter, IBeforeStartup, IBeforeShutdown
{
    /// <summary>
    /// The same array drives both Subscribe and Unsubscribe, so adding a key here keeps the two
    /// paired and makes that key's changes trigger a report.
    /// </summary>
    private static readonly string[] _featureStateKeys =
    [
        "tp.state.VulnerabilityScanner",
        "tp.state.MalwareScanner",
        "tp.state.CloudBasedThreatScanner",
        "tp.state.MaliciousWebsiteBlocker",
        "tp.state.ScamAndFraudAlert",
        "tp.state.SearchResultsSafetyIndicator",
        "tp.state.CryptoWalletAddressChecker",
        "tp.state.SessionHijack",
        "tp.state.EmailProtection",
        "tp.state.AdBlocker",
        "tp.state.TrackerBlocker",
        "tp.state.CookieBannerHider",
        "tp.state.UrlCleaner"
    ];

    private readonly IStateRegistry _stateRegistry;

    public FamilyTpProStateReporter(IStateRegistry stateRegistry, IFamilyEventReporter reporter)
        : base(FamilyFeature.TpPro, reporter)
    {
        _stateRegistry = stateRegistry;
    }

    public Task OnBeforeStartup()
    {
        foreach (var key in _featureStateKeys)
        {
            _stateRegistry.Subscribe(key, OnFeatureStateChanged);
        }

        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken cancellationToken)
    {
        foreach (var key in _featureStateKeys)
        {
            // Each method-group conversion creates a new delegate, but it compares equal to the
            // subscribed one because both bind the same method on the same instance.
            _stateRegistry.Unsubscribe(key, OnFeatureStateChanged);
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// The key is not used. A change to any of them recomputes the combined state, and that state
    /// is sent only if it differs from the last one.
    /// </summary>
    private Task OnFeatureStateChanged(string key)
    {
        ReportChange();

        return Task.CompletedTask;
    }
}
