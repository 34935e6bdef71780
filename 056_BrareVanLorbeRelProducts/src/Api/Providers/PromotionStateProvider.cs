/*
 * Builds a PromotionState snapshot from string values in the state registry. GetState reads every
 * key afresh on each call. Toggles are normalized to lowercase "on"/"off", and the VPN connection
 * is reduced to off, on, or a passed-through connection type.
 */
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Products.Api.Interfaces;
using BrareVan.LorbeRel.Products.Api.Models;

namespace BrareVan.LorbeRel.Products.Api.Providers;

internal partial class PromotionStateProvider : IPromotionStateProvider
{
    private const string On = "on";
    private const string Off = "off";

    private static readonly string[] _threatProtectionFeatureKeys =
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

    public PromotionStateProvider(IStateRegistry stateRegistry)
    {
        _stateRegistry = stateRegistry;
    }

    public PromotionState GetState()
    {
        // Meshnet status falls back to off when it is unset or unrecognized. Autoconnect and the
        // lite flag have no fallback and are passed on as null in that case.
        return new PromotionState(GetVpnConnection(), GetToggle("meshnet.status") ?? Off, GetThreatProtection(), GetToggle("vpn.autoconnect"), GetToggle("threatprotection.lite.enabled"));
    }

    private string? GetToggle(string registryKey)
    {
        // Matching is case-sensitive: only exact "On" and "Off" map, so "on", empty or missing
        // values all yield null.
        return _stateRegistry.Get(registryKey) switch
        {
            "On" => On,
            "Off" => Off,
            _ => null
        };
    }

    private string GetThreatProtection() => GetToggle("threatprotection.status") ?? Off;

    private string GetVpnConnection()
    {
        // Any status other than exactly "Connected" counts as off, so the connection type is read
        // only for a live connection. Then "dip" and "ds" pass through unchanged, and any other or
        // missing type becomes on.
        if (_stateRegistry.Get("vpn.connection.status") != "Connected")
        {
            return Off;
        }

        return _stateRegistry.Get("vpn.connection.type") switch
        {
            "dip" => "dip",
            "ds" => "ds",
            _ => On
        };
    }
}
