/*
 * Adapts the SDK's system-protection object to ISystemProtectionFeature on top of
 * PrineVanFeatureBase. OnInitialize gets the object from guardian.EnableSystemProtection. OnStart
 * and OnStop set and clear the vulnerability-scanner flag in the feature state registry, and
 * OnDisable calls Disable on the SDK object. The settings type has no members, so a settings
 * change has nothing to apply. GetVulnerableApps asks the SDK for one user SID's results and
 * copies each into the contract VulnerableApp type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Infrastructure.States;
using PrineVanSDK = PrineVan;
using ThreatProtection.Contracts.VulnerabilityDetection;

namespace ThreatProtectionService.PrineVan.SystemProtection;

public sealed class SystemProtectionFeature : PrineVanFeatureBase<PrineVanSDK.SystemProtection,
                                                  SystemProtectionFeatureSettings>,
    ISystemProtectionFeature
{
    private readonly ILogger<SystemProtectionFeature> _log;
    private readonly IPrineVanFeatureStateRegistry _prineVanFeatureStateRegistry;

    public SystemProtectionFeature(IPrineVanManager prineVanAdapter,
        ILogger<SystemProtectionFeature> log,
        IDeveloperAnalytics developerAnalytics,
        IStateRegistry stateRegistry,
        IPrineVanFeatureStateRegistry prineVanFeatureStateRegistry)
        : base(prineVanAdapter, log, stateRegistry, developerAnalytics)
    {
        _log = log;
        _prineVanFeatureStateRegistry = prineVanFeatureStateRegistry;
    }

    /// <summary>
    /// Fixed key that identifies this feature to the base class; it is distinct from the web
    /// feature's key.
    /// </summary>
    protected override string StateKey => "tp.SystemProtection.PrineVan";

    protected override Task<string> GetVersion(PrineVanSDK.Version guardian)
    {
        // The version reported for this feature is the SentinelLibrary field of the SDK version
        // object.
        return Task.FromResult(guardian.SentinelLibrary);
    }

    protected override Task<PrineVanSDK.SystemProtection> OnInitialize(PrineVanSDK.PrineVan guardian)
    {
        return Task.FromResult(guardian.EnableSystemProtection());
    }

    protected override Task OnStart(PrineVanSDK.SystemProtection feature,
        SystemProtectionFeatureSettings settings)
    {
        // Starting touches only the registry flag; neither the SDK object nor the settings are
        // used here.
        _prineVanFeatureStateRegistry.SetVulnerabilityScanner(true);
        return Task.CompletedTask;
    }

    protected override Task OnStop(PrineVanSDK.SystemProtection feature)
    {
        _prineVanFeatureStateRegistry.SetVulnerabilityScanner(false);
        return Task.CompletedTask;
    }

    protected override Task OnSettingsChanged(PrineVanSDK.SystemProtection feature,
        SystemProtectionFeatureSettings settings)
    {
        // There is nothing to apply because SystemProtectionFeatureSettings declares no
        // properties.
        return Task.CompletedTask;
    }

    protected override Task OnDisable(PrineVanSDK.SystemProtection feature)
    {
        feature.Disable();
        return Task.CompletedTask;
    }

    public List<VulnerableApp> GetVulnerableApps(string userSid)
    {
        _log.LogInformation("Getting vulnerable apps...");
        var data = GetFeatureOrThrow().GetVulnerableApps(userSid);
        _log.LogInformation("Found {VulnerableAppsCount} vulnerable apps.", data.Count);
        // Each SDK entry becomes one VulnerableApp, so the output count equals data.Count;
        // IconPath goes to Icon and the other fields copy across by the same name.
        return data.Select(x => new VulnerableApp()
            {
                Description = x.Description,
                FixedVersion = x.FixedVersion,
                Icon = x.IconPath,
                Name = x.Name,
                Version = x.Version,
                Severity = x.Severity
            })
            .ToList();
    }
}
